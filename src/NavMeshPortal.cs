/*
 * A clickable doorway that moves an avatar from its room into another room through a paired target
 * portal. A click sends the current avatar to walk to this portal. On arrival, enter checks the
 * target, stops the navigation agent and starts a fade. onFadeOutComplete then hides the old room
 * and hands the avatar to the target room and portal. teleport places an avatar at a portal,
 * updates the camera for the active player and frees both portals. A crossing is refused while the
 * target portal is marked as traversing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

public class NavMeshPortal : MonoBehaviour {
	
	
	// camera path for this room
	
	[SerializeField] private CameraPathAnimator pathAnimator;
	
	/// <summary>
	/// Set on this portal by enter and on the target by teleport; freePortal clears both. enter
	/// refuses to cross while its target has this flag set.
	/// </summary>
	public bool isTraversing ;
	
	//la camera de la room actuelle
	private CameraPathFollowPlayer followPlayerScript;
	
	//stockage de l'avatar que l'on déplace
	private GameObject avatarGO;
	private GameAvatar avatar;
	private InputManager inputManager;
	private InventoryManager inventory;
	private CameraManager cameraManager;
	
	private GUIStyle boxStyle;
	
	public GameRoom room;
	
	
	public string soundID = "ouvrirPorte";

	public bool showIndication = true;
	public string portalName;
	public string targetPortalName;
	
	//targetPortal in scene
	private NavMeshPortal _targetPortal;
	//if a player is moving to the portal, insure that no other player can use the portal at the same time
	private bool isOccupied = false;
	
	
	//Collider to trigger lookAt target
	private BoxCollider boxCollider;
	private Vector3 savedColliderSize;
	private Vector3 savedColliderCenter;
	
	private InGameGuiHelper guiHelper;
	
	private Transform _indicationPosition;

	private NGUIInteractiveItemIndication _indication = null;
	
	public NGUIInteractiveItemIndication indication{
		get{
			return _indication;
		}
		set{
			_indication = value;
		}
	}
	
	/// <summary>
	/// Set by setVisibility. It gates the indication update in Update and the editor label in
	/// OnGUI.
	/// </summary>
	private bool _isVisible = false;
	private bool _isVisibleToCamera = true;
	
	void Start () {
		initialisation();
	}
	
	/// <summary>
	/// Runs from Start and again from GameRoom.reInitialize, calling addIndicationToPortal each
	/// time. Needs a BoxCollider on the same object, because its size is read straight away.
	/// </summary>
	public void initialisation(){
		inputManager = InputManager.GetInstance();
		inventory = InventoryManager.GetInstance();
		guiHelper = InGameGuiHelper.GetInstance();	
		//find camera manager
		cameraManager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
		
		boxStyle = new GUIStyle();
		
		boxStyle.alignment = TextAnchor.MiddleCenter ;
	 
	    boxStyle.normal.textColor = Color.blue;
		
		boxCollider = GetComponent<BoxCollider>();
		
		savedColliderSize = boxCollider.size;
		savedColliderCenter = boxCollider.center;
		
		// Optional child named indication. When it is missing, Update places the indication at the
		// portal itself.
		_indicationPosition = transform.FindChild("indication");
		
		gameObject.layer = LayerMask.NameToLayer("portals");
		
		guiHelper.addIndicationToPortal(this);
	}
	
	/// <summary>
	/// Binds the portal to its room and registers it there. A TeleportArrow child, if present, is
	/// destroyed.
	/// </summary>
	public void initialize(GameRoom pRoom){
		room = pRoom;
		room.registerPortal(this);
		
		Transform indicationChild = transform.FindChild("TeleportArrow");
		
		if( indicationChild != null ){
			Destroy(indicationChild.gameObject);	
		}
	}
	
	public bool isVisibleToCamera{
		get{
			return _isVisibleToCamera;
		}
	}
	
	private void OnClick () {
		
		Debug.Log("inventory.currentAvatar.currentRoom : " + inventory.currentAvatar.currentRoom);
		
		
		// A move starts only when no conversation runs, the target portal is in another room and
		// this portal is free; _targetPortal must already be set or this throws.
		if(!DialogueManager.IsConversationActive && inventory.currentAvatar.currentRoom != _targetPortal.room && !isOccupied){
			
			inputManager.clickOnPortal(this);
			inventory.currentAvatar.MoveToPortal(this);
			
		}
	}
		
	public NavMeshPortal targetPortal
	{
	    get { return _targetPortal; }
	}
	
	/// <summary>
	/// The pairing is set from outside this class. Until it is set, enter does nothing.
	/// </summary>
	public void setTargetPortal(NavMeshPortal target){
		_targetPortal = target;
		Debug.Log(_targetPortal);
	}
	
	
	/// <summary>
	/// Called when the avatar reaches this portal. The crossing goes ahead only if a target exists,
	/// the target is not traversing and the target's room is not off. Otherwise the agent is
	/// stopped where it stands and the avatar speaks the target room's OffMessage. On a crossing,
	/// the agent is disabled so it stops steering the avatar, and the fade begins.
	/// </summary>
	public void enter(GameAvatar pAvatar){
		Debug.Log ("enter portal");
		avatar = pAvatar;
		avatarGO = avatar.gameObject;
		
		if (_targetPortal)
		{
			if ( !_targetPortal.isTraversing && !_targetPortal.room.isOff ){
				
				Debug.Log("Traversing portal");
				isTraversing = true;
				NavMeshAgent startNavMeshAgent = avatarGO.GetComponent<NavMeshAgent>();
				startNavMeshAgent.Stop();
				startNavMeshAgent.ResetPath();
				startNavMeshAgent.enabled = false;
				
				fadeOut();
			}
			else{
				Debug.Log("can't traverse portal");
				
				NavMeshAgent startNavMeshAgent = avatarGO.GetComponent<NavMeshAgent>();
				startNavMeshAgent.Stop();
				startNavMeshAgent.ResetPath();
				avatar.SpeakToSelf(_targetPortal.room.OffMessage);
			}
		}
	}
	
	void OnTriggerEnter( Collider other ){
	}
	
	
	
	private void fadeOut(){
		// onFadeOutComplete is passed as the callback that continues the crossing once the
		// fade-out ends.
		cameraManager.fadeOut(new CameraManager.FadeCallBack(onFadeOutComplete),0.3f,0);
	}
	
	/// <summary>
	/// Hides the room being left, hands the avatar over to the target room and target portal, then
	/// fades back in with no callback.
	/// </summary>
	public void onFadeOutComplete(){
		//disable current Room
		
		if(avatar.currentRoom){
			avatar.currentRoom.hide();
		}

		
		
		if(_targetPortal){
			avatar.changeCurrentRoom(_targetPortal.room,_targetPortal);
		}
		
		
		cameraManager.fadeIn(null,0.6f,0.1f);
	}
	
	
	/// <summary>
	/// Places the avatar at this portal's position and rotation, and makes this portal's camera
	/// path and room its current ones. For the active player only, the camera is told of the
	/// arrival while the agent is switched off. Both portals are then freed, and trigger processing
	/// is deferred by one frame.
	/// </summary>
	public void teleport(GameAvatar pAvatar){
		
		if(_targetPortal)
			_targetPortal.isTraversing = true;
		
		avatarGO = pAvatar.gameObject;
		avatar = avatarGO.GetComponent<GameAvatar>();
		
		avatarGO.transform.position = transform.position;
		
		avatarGO.transform.rotation = transform.rotation;
		
				
		avatar.currentAnimator = pathAnimator;
		avatar.currentRoom = room;
		
		if(InventoryManager.GetInstance().currentPlayer == avatar.avatarName){
			NavMeshAgent startNavMeshAgent = avatarGO.GetComponent<NavMeshAgent>();
			startNavMeshAgent.enabled = false;
			cameraManager.teleportComplete(pathAnimator,room);
			startNavMeshAgent.enabled = true;
		}
		
		
				
		freePortal();
		
		
		StartCoroutine("waitForTriggerActivation");
	}
	
	private void freePortal(){
		if(_targetPortal)
			_targetPortal.isTraversing = false;
		
		isTraversing = false;
		isOccupied = false;
	}
	
	/// <summary>
	/// Waits one frame so that triggers are processed after the teleport has taken effect.
	/// </summary>
	IEnumerator waitForTriggerActivation(){
		yield return 0;
		InventoryManager.GetInstance().processTriggers();
		StopCoroutine("waitForTriggerActivation");
	}
	
	
	void OnTriggerExit( Collider other ){
	}	
	
	
  void OnGUI()
    {
		// Editor-only debug label, drawn when item names are switched on and this portal is
		// visible.
		if( Application.isEditor && inventory.DebugShowItemsNames && _isVisible ){
			
			Transform[] allChildren = GetComponentsInChildren<Transform>();
			
        
			Vector3 position = allChildren[0].position;
      
	       	Vector2 screen = inputManager.MainCamera.camera.WorldToScreenPoint(position);
	 
	      
				
			string myString = string.Empty;
			
			if( _targetPortal ){
				
				// Shows the target's room and portal name. When the target has no room, it falls
				// back to this portal's own room and name.
				if(_targetPortal.room){
					myString += "vers "+_targetPortal.room.roomName + "#" + _targetPortal.portalName;
				}
				else{
					myString += room.roomName + "#" + portalName;
				}
				
			}

	        // Screen y is flipped because WorldToScreenPoint counts from the bottom and GUI counts
	        // from the top. The 200-wide box is centered horizontally on the point.
	        GUI.Label( new Rect( screen.x-100 , Screen.height-screen.y-10, 200, 40), myString, boxStyle) ;
			
	       
		}
		
		
    }
	
	void Update(){
		
		// Each frame while visible, the indication is placed at the indication child, or at the
		// portal itself when there is no such child.
		if( _isVisible && indication != null){
			if(_indicationPosition){
				indication.ShowPortal(this,_indicationPosition.position);
			}
			else{
				indication.ShowPortal(this,transform.position);
			}
		}
		
	}
	
	
	/// <summary>
	/// Also toggles every renderer below the portal, separately from what GameRoom.hide does to
	/// those same renderers.
	/// </summary>
	public void setVisibility(bool value){
		_isVisible = value;
		
		if(indication){
			indication.setVisibility(_isVisible);
		}
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer rend in renderers) {
			rend.enabled = _isVisible;
		}
	}

}
