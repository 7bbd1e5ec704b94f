using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the main camera: fades between rooms and puts the camera on a room's camera path.
/// </summary>
public class CameraManager : MonoBehaviour {
	
	private static CameraManager instance = null;
	
	public delegate void FadeCallBack();
	
	public bool initialized = false;
	
	// 0 : image visible, 1 : écran noir
	public float fadeAmount = 0f;
	
	public CameraPathAnimator currentAnimator;
	public GameRoom currentRoom;
	
	public static CameraManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(CameraManager)) as CameraManager;
		}
		return instance;
	}
	
	public void log(string message){
		Debug.Log(message);
	}
	
	/// <summary>
	/// Shows the current player's room once the world has hidden every room (a frame later).
	/// </summary>
	public void initialize(){
		StartCoroutine("showCurrentPlayerRoom");
	}
	
	IEnumerator showCurrentPlayerRoom(){
		yield return null;
		GameAvatar avatar = InventoryManager.GetInstance().currentAvatar;
		if(avatar != null && avatar.currentRoom != null){
			World.GetInstance().enableRoom(avatar.currentRoom);
			teleportComplete(avatar.currentAnimator, avatar.currentRoom);
		}
		else{
			Debug.LogWarning("CameraManager : no current player room to show");
		}
		initialized = true;
	}
	
	/// <summary>
	/// Puts the main camera on the path animator (or the room's default one when none is given).
	/// </summary>
	public void teleportComplete(CameraPathAnimator animator, GameRoom room){
		if(animator == null && room != null){
			animator = room.defaultAnimator;
		}
		currentRoom = room;
		if(animator == null){
			return;
		}
		currentAnimator = animator;
		Camera cam = Camera.main;
		if(cam != null){
			cam.transform.position = animator.transform.position;
			cam.transform.rotation = animator.transform.rotation;
		}
		log("camera path : " + animator.name);
	}
	
	public void fadeOut(FadeCallBack callback, float time, float delay){
		StartCoroutine(fade(1f, callback, time, delay));
	}
	
	public void fadeIn(FadeCallBack callback, float time, float delay){
		StartCoroutine(fade(0f, callback, time, delay));
	}
	
	private IEnumerator fade(float target, FadeCallBack callback, float time, float delay){
		if(delay > 0){
			yield return new WaitForSeconds(delay);
		}
		log(target > 0 ? "fade out" : "fade in");
		float start = fadeAmount;
		float elapsed = 0f;
		while(elapsed < time){
			yield return null;
			elapsed += Time.deltaTime;
			fadeAmount = Mathf.Lerp(start, target, elapsed / time);
		}
		fadeAmount = target;
		if(callback != null){
			callback();
		}
	}
}
