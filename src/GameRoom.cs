/*
 * Unity component for one room. It gathers the portals, pickable items and drop zones beneath it,
 * and beneath an optional separate items object, and switches the whole room on or off for
 * display. initialize must run before hide and show, since those walk the registered lists.
 * Portals reach the portals list through NavMeshPortal.initialize, which initialize calls for each
 * child portal. Removed items are parked in disabledItems and reactivated by reInitialize, which
 * also reinitializes child components. The room's off state and off message are location fields in
 * the Dialogue System's Lua database, keyed by roomName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.UnityGUI;


public class GameRoom : MonoBehaviour {
	
	/// <summary>
	/// Filled by registerPortal and searched by name and by distance.
	/// </summary>
	public ArrayList portals = new ArrayList();
	public ArrayList registeredItems = new ArrayList();
	public ArrayList registeredDropZone = new ArrayList();
	/// <summary>
	/// GameObjects hidden by removeItem, kept so that reInitialize can reactivate them.
	/// </summary>
	public ArrayList disabledItems = new ArrayList();
	
	public string roomName = string.Empty;
	
	public CameraPathAnimator defaultAnimator;
	
	/// <summary>
	/// Avatars whose visibility follows the room in hide and show. This class only reads the list
	/// and clears it in kill.
	/// </summary>
	public ArrayList avatarList= new ArrayList();
	
	
	private InventoryManager inventoryManager;
	
	public World world;
	
	public GameObject[] elementsToEnable;
	
	private PickObject[] registeredItemsArray;
	
	public Material skyBox;
	
	void Start () {
		
	}
	
	public void enableHidenElements(){
		if(elementsToEnable != null && elementsToEnable.Length >0 ){
			foreach(GameObject element in elementsToEnable){
				
				element.SetActive(true);
			}
		}
	}
	

	
	public void reInitialize(){

		Debug.Log("reinit room : " + roomName);
		
		show();
		
		// Brings back every object hidden by removeItem. Destroyed Unity objects compare equal to
		// null and are skipped.
		foreach(GameObject item in disabledItems){
			if(item != null){
				item.SetActive(true);
			}
		}
		
		// A fresh list replaces the old one, so each removed object is reactivated only once.
		disabledItems = new ArrayList();

		
		
		// Unlike initialize, this pass only reinitializes child components and registers nothing
		// new.
		PickObject[] pickObjects = GetComponentsInChildren<PickObject>();
		
		foreach(PickObject _pickObject in pickObjects){

			if(_pickObject != null){
				_pickObject.initialize();
			}
			
		}
		
		NavMeshPortal[] portals = GetComponentsInChildren<NavMeshPortal>();
		
		foreach(NavMeshPortal _portal in portals){

			if(_portal != null){
				_portal.initialisation();
			}
		}
		
		CameraSwitchTrigger[] triggers = GetComponentsInChildren<CameraSwitchTrigger>();
		
		foreach(CameraSwitchTrigger _trigger in triggers){

			if(_trigger != null){
				_trigger.reset();
			}
		}
		
		
		
		DropZone[] dropZones = GetComponentsInChildren<DropZone>();
		
		foreach(DropZone _dropZone in dropZones){

			if(_dropZone != null){
				_dropZone.initialize();
			}
		}
		
		
	}
	
	/// <summary>
	/// Kills every registered item, then replaces every list except disabledItems with an empty
	/// one, so a later initialize starts from scratch.
	/// </summary>
	public void kill(){
		
		foreach(PickObject pickObject in registeredItems){
			pickObject.kill();
		}
		
		portals = new ArrayList();
		registeredItems = new ArrayList();
		registeredDropZone = new ArrayList();
		avatarList = new ArrayList();
	}
	
	/// <summary>
	/// Optional second root object. initialize also registers its PickObject and DropZone children
	/// with this room.
	/// </summary>
	private GameObject _items = null;
	
	public GameObject items{
		set{
			_items = value;
		}
		get{
			return _items;
		}
	}

	/// <summary>
	/// Appends to the lists without clearing them. Calling it twice without kill in between
	/// registers each child twice.
	/// </summary>
	public void initialize()
	{
		
		
		
		enableHidenElements();
		
		// Each portal's initialize calls registerPortal on this room, which is how the portals
		// list gets filled.
		NavMeshPortal[] localportals = this.transform.GetComponentsInChildren<NavMeshPortal>();
		
		foreach(NavMeshPortal p in localportals){
			p.initialize(this);
		}
		
		PickObject[] objectItems = this.transform.GetComponentsInChildren<PickObject>();
		
		
		
		foreach(PickObject p in objectItems){
			
			// Each item is activated, pointed back at this room and added to registeredItems.
			p.gameObject.SetActive(true);
			
			p.room = this;
			
			registeredItems.Add(p);
		}
		
		DropZone[] localDropZone = this.transform.GetComponentsInChildren<DropZone>();
		
		
		foreach(DropZone p in localDropZone){
			
			registeredDropZone.Add(p);
		}

		
		
		
		if(_items != null){
			
			objectItems = _items.transform.GetComponentsInChildren<PickObject>();
			
			
			
			foreach(PickObject p in objectItems){
				
				p.gameObject.SetActive(true);
				
				p.room = this;
				
				registeredItems.Add(p);
			}
			
			localDropZone = _items.transform.GetComponentsInChildren<DropZone>();
			
			foreach(DropZone p in localDropZone){
				
				registeredDropZone.Add(p);
			}
			
		}
		
		
		Debug.Log("initialized room : " + roomName);
	}
	
	
	
	/// <summary>
	/// The object is parked in disabledItems before it is deactivated, so reInitialize can bring it
	/// back. It also leaves registeredItems, so hide and show no longer touch it.
	/// </summary>
	public void removeItem( PickObject itemToRemove ){
		
		disabledItems.Add(itemToRemove.gameObject);
		registeredItems.Remove(itemToRemove);
		itemToRemove.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reads the TurnOff field of the location named roomName. An empty name only logs a warning,
	/// and the lookup still runs. A location with no such field reads as not off (false).
	/// </summary>
	public bool isOff{
		get{
			if (roomName == string.Empty)
			{
				Debug.LogWarning("WARNING room name : " + name);
			}
			
			
			PixelCrushers.DialogueSystem.Lua.Result result = PixelCrushers.DialogueSystem.DialogueLua.GetLocationField(roomName, "TurnOff");
			if (result.HasReturnValue)
			{
				return result.AsBool;
			}
			Debug.LogWarning("location " + roomName + " isn't in DataBase");
			return false;
			
		}
		// Writes the field to the Lua database, then calls updateCurrentState with the new value.
		set{
			PixelCrushers.DialogueSystem.DialogueLua.SetLocationField(roomName, "TurnOff",value);
			
			updateCurrentState(value);
		}
	}
	
	/// <summary>
	/// Text that an avatar speaks when a portal into this room refuses the crossing. Empty when the
	/// location has no OffMessage field.
	/// </summary>
	public string OffMessage{

        get {
			PixelCrushers.DialogueSystem.Lua.Result result = PixelCrushers.DialogueSystem.DialogueLua.GetLocationField(roomName, "OffMessage");
			
			if (result.HasReturnValue)
			{
				return result.AsString;
			}
			Debug.LogWarning("location " + roomName + " isn't in DataBase");
			return string.Empty;
		}
	}
	
	public void updateCurrentState( bool newState ){
	}

	
	public void registerPortal(NavMeshPortal portal)
	{
		

		
		portals.Add( portal );
		
		
		portals.Add( portal );
	}
	
	/// <summary>
	/// Linear scan over portals. When several portals share a name, the last match in list order
	/// wins; null means no match.
	/// </summary>
	public NavMeshPortal getPortalByName(string pName){
		NavMeshPortal res = null;

		foreach (NavMeshPortal portal in portals)
		{
			if (portal.portalName == pName)
			{
				res = portal;
			}
		}
		
		return res;
	}

	
	/// <summary>
	/// Returns the portal closest to position by straight-line distance, or null when portals is
	/// empty. On a tie the earlier portal is kept, because only a strictly smaller distance
	/// replaces it.
	/// </summary>
	public NavMeshPortal getNearestPortal(Vector3 position){
		NavMeshPortal res = null;

		float nearestDistance = Mathf.Infinity;
		
		
		foreach (NavMeshPortal portal in portals)
		{
			float _distance = Vector3.Distance(portal.transform.position,position);
			
			if(_distance < nearestDistance){
				
				res = portal;
				nearestDistance = _distance;
			}
		}
		
		return res;
	}
	
	
	
	private void manageAvatarsVisibility( bool value ){
		
		
		foreach(GameAvatar avatar in avatarList){
			avatar.setVisible(value);
		}
	}
	
	private void manageLights(bool value){
		
		// Collected on each call, so lights added later are included. Inactive children are not
		// returned by default.
		Light[] lights = gameObject.transform.GetComponentsInChildren<Light>();
		
		foreach (Light light in lights) {
			light.enabled = value;
		}
		
	}
	
	/// <summary>
	/// Hides the room without deactivating any object. Lights, box colliders and renderers are
	/// disabled, then each registered portal, item and drop zone hides its own extras.
	/// </summary>
	public void hide(){
		
		manageAvatarsVisibility(false);
		manageLights(false);
		
		BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider col in colliders) {
			col.enabled = false ;
		}
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
			rend.enabled = false;
		}
		
		
		
		foreach(NavMeshPortal portal in portals){
			if( portal != null ) {
				portal.setVisibility(false);
			}
		}
		
		foreach(PickObject item in registeredItems){
			if(item != null){
				item.setVisibility(false);
			}
		}
		
		foreach(DropZone dropZone in registeredDropZone){
			dropZone.setVisibility(false);
		}
	}
	
	/// <summary>
	/// Mirror of hide: it enables the same components in the same order.
	/// </summary>
	public void show(){
		
		manageAvatarsVisibility(true);
		manageLights(true);
		
		
		BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider col in colliders) {
			col.enabled = true ;
		}
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
			rend.enabled = true;
		}
		
		
		
		foreach(NavMeshPortal portal in portals){
			if( portal != null ) {
				portal.setVisibility(true);
			}
		}
		
		foreach(PickObject item in registeredItems){
			if(item != null){
				item.setVisibility(true);
			}
			
		}
		
		foreach(DropZone dropZone in registeredDropZone){
			dropZone.setVisibility(true);
		}
	}
	
}
