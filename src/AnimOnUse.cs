/*
 * Logs a debug message whenever this object receives an OnUse message.
 */
using UnityEngine;

public class AnimOnUse : MonoBehaviour {

	void Start () 
	{
	}
	
	public void OnUse()
	{
		Debug.Log("OnUse");
	}
}
