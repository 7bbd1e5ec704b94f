using UnityEngine;

/// <summary>
/// Touch side of the level: the main camera, the portal last clicked, and the drop zones that
/// only accept touches while an inventory button is held.
/// </summary>
public class InputManager : MonoBehaviour {
	
	private static InputManager instance = null;
	
	public GameObject MainCamera;
	
	// dernier portail cliqué par le joueur
	public NavMeshPortal clickedPortal;
	
	public static InputManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(InputManager)) as InputManager;
		}
		return instance;
	}
	
	public void initialize(){
		if(MainCamera == null && Camera.main != null){
			MainCamera = Camera.main.gameObject;
		}
		clickedPortal = null;
	}
	
	public void clickOnPortal(NavMeshPortal portal){
		Debug.Log("clic portail : " + portal.portalName);
		clickedPortal = portal;
	}
	
	/// <summary>
	/// Switches the colliders of the drop zones of the room on screen; hidden rooms keep theirs
	/// off.
	/// </summary>
	public void enableDropZones(bool value){
		World world = World.GetInstance();
		if(world == null || world.currentRoom == null){
			return;
		}
		foreach(DropZone zone in world.currentRoom.registeredDropZone){
			if(zone != null && zone.collider != null){
				zone.collider.enabled = value;
			}
		}
	}
}
