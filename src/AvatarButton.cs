/*
 * Marks a GUI object as a drop target that names an avatar.
 */
using UnityEngine;

public class AvatarButton : MonoBehaviour {

	public string avatarName;
	
	public AvatarButton()
	{
	}
}
