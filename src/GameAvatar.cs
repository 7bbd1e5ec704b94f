using UnityEngine;
using System.Collections;
using PixelCrushers.DialogueSystem;

/// <summary>
/// A character of the house (player or NPC): its room, its visibility, its walk to a portal with
/// its NavMeshAgent, and what it says, gives and drops.
/// </summary>
public class GameAvatar : MonoBehaviour {
	
	public string avatarName = string.Empty;
	
	// tant que l'InventoryManager ne l'a pas rendu jouable, l'avatar est un PNJ
	public bool isNPC = true;
	public bool isInScene = true;
	
	public GameRoom currentRoom;
	public CameraPathAnimator currentAnimator;
	
	//bouton de la GUI et ses icones (actif / inactif)
	public UIButton guiButton;
	public UISprite guiButtonIconOn;
	public UISprite guiButtonIconOff;
	
	// distance sous laquelle le portail est considéré comme atteint
	public float portalReachedDistance = 0.2f;
	
	private NavMeshPortal targetPortal;
	private bool iconsInvalid = true;
	
	private bool _isCurrentPlayer = false;
	public bool isCurrentPlayer{
		get{
			return _isCurrentPlayer;
		}
		set{
			_isCurrentPlayer = value;
			iconsInvalid = true;
			refreshIcons();
		}
	}
	
	/// <summary>
	/// Read from the Dialogue System actor field TurnOff; an actor missing from the database
	/// counts as on.
	/// </summary>
	public bool isOff{
		get{
			Lua.Result result = DialogueLua.GetActorField(avatarName, "TurnOff");
			if (result.HasReturnValue)
			{
				return result.AsBool;
			}
			Debug.LogWarning("actor " + avatarName + " isn't in DataBase");
			return false;
		}
		set{
			DialogueLua.SetActorField(avatarName, "TurnOff", value);
		}
	}
	
	private NavMeshAgent agent{
		get{
			return GetComponent<NavMeshAgent>();
		}
	}
	
	void Update(){
		
		if(iconsInvalid){
			refreshIcons();
		}
		
		// arrivée au portail : le portail décide s'il laisse passer l'avatar
		if(targetPortal != null && agent != null && agent.enabled && agent.remainingDistance <= portalReachedDistance){
			NavMeshPortal portal = targetPortal;
			targetPortal = null;
			portal.enter(this);
		}
	}
	
	/// <summary>
	/// First room found for the avatar at level start; it joins the room's avatar list.
	/// </summary>
	public void defineStartingRoom(GameRoom room){
		currentRoom = room;
		isInScene = true;
		if(!room.avatarList.Contains(this)){
			room.avatarList.Add(this);
		}
	}
	
	public void setVisible(bool value){
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
			rend.enabled = value;
		}
	}
	
	/// <summary>
	/// Only the active agent walks: the others have their NavMeshAgent stopped and switched off.
	/// A new active agent standing in another room than the one on screen brings its room on
	/// screen.
	/// </summary>
	public void setAsActiveAgent(bool value){
		NavMeshAgent navAgent = agent;
		if(navAgent != null){
			if(!value && navAgent.enabled){
				navAgent.Stop();
				navAgent.ResetPath();
			}
			navAgent.enabled = value;
		}
		if(!value){
			targetPortal = null;
		}
		
		World world = World.GetInstance();
		if(value && world != null && world.ready && currentRoom != null && world.currentRoom != currentRoom){
			if(world.currentRoom != null){
				world.disableRoom(world.currentRoom);
			}
			world.enableRoom(currentRoom);
			CameraManager.GetInstance().teleportComplete(currentAnimator, currentRoom);
		}
	}
	
	/// <summary>
	/// Walks to the portal; Update calls portal.enter once the agent is close enough.
	/// </summary>
	public void MoveToPortal(NavMeshPortal portal){
		NavMeshAgent navAgent = agent;
		if(navAgent == null || !navAgent.enabled){
			Debug.LogWarning(avatarName + " ne peut pas marcher vers " + portal.portalName);
			return;
		}
		Debug.Log(avatarName + " marche vers le portail " + portal.portalName);
		targetPortal = portal;
		navAgent.SetDestination(portal.transform.position);
	}
	
	/// <summary>
	/// Moves the avatar into room through portal; the room comes on screen when the avatar is the
	/// current player.
	/// </summary>
	public void changeCurrentRoom(GameRoom room, NavMeshPortal portal){
		if(currentRoom != null){
			currentRoom.avatarList.Remove(this);
		}
		if(!room.avatarList.Contains(this)){
			room.avatarList.Add(this);
		}
		currentRoom = room;
		
		portal.teleport(this);
		
		if(isCurrentPlayer){
			World.GetInstance().enableRoom(room);
		}
		else{
			setVisible(World.GetInstance().currentRoom == room);
		}
	}
	
	public void SpeakToSelf(string text){
		Debug.Log(avatarName + " : " + text);
		DialogueManager.ShowAlert(text);
	}
	
	public void GiveObject(InventoryItem item, GameAvatar targetAvatar, GameObject prefab){
		InventoryManager inventory = InventoryManager.GetInstance();
		inventory.talkTo(targetAvatar);
		inventory.giveItem(item, targetAvatar);
	}
	
	public void DropObject(InventoryItem item, DropZone zone, GameObject prefab){
		InventoryManager.GetInstance().dropItem(item, zone, prefab);
	}
	
	/// <summary>
	/// Shows the "on" icon of the avatar's button while it is the current player, the "off" one
	/// otherwise.
	/// </summary>
	public void refreshIcons(){
		if(guiButtonIconOn == null || guiButtonIconOff == null){
			return;
		}
		guiButtonIconOn.enabled = _isCurrentPlayer;
		guiButtonIconOff.enabled = !_isCurrentPlayer;
		iconsInvalid = false;
	}
}
