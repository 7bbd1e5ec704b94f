using UnityEngine;


public class StartScene : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    Application.LoadLevel(1);
	}

    // Update is called once per frame
	void Update () {
	
	}
}
