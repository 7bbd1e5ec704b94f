using UnityEngine;

/// <summary>
/// Trigger box of a room: the first time the current player walks into it, the camera goes to
/// this trigger's path. reset re-arms it.
/// </summary>
public class CameraSwitchTrigger : MonoBehaviour {
	
	public CameraPathAnimator pathAnimator;
	
	private bool triggered = false;
	
	public void reset(){
		triggered = false;
	}
	
	void OnTriggerEnter( Collider other ){
		GameAvatar avatar = other.GetComponent<GameAvatar>();
		
		if(!triggered && avatar != null && avatar.isCurrentPlayer && pathAnimator != null){
			triggered = true;
			Debug.Log("camera switch : " + name);
			avatar.currentAnimator = pathAnimator;
			CameraManager.GetInstance().teleportComplete(pathAnimator, avatar.currentRoom);
		}
	}
}
