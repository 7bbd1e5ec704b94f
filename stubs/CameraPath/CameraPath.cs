// Stand-in for the camera path asset (asset store camera animation library): plain components whose transform marks a camera spot.
using UnityEngine;

/// <summary>
/// A camera path; the game only hands it around and places the camera at its transform.
/// </summary>
public class CameraPathAnimator : MonoBehaviour
{
}

/// <summary>
/// Makes a camera path follow the player; the game only declares a reference to it.
/// </summary>
public class CameraPathFollowPlayer : MonoBehaviour
{
}
