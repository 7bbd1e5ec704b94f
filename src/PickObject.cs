using UnityEngine;
using PixelCrushers.DialogueSystem;

/// <summary>
/// An object of a room: clicked, it goes into the current player's inventory when it has a 2D
/// button (prefab2D), otherwise it is used where it stands.
/// </summary>
public class PickObject : MonoBehaviour {
	
	public string itemName = string.Empty;
	//bouton d'inventaire de l'objet ; sans bouton l'objet n'est pas ramassable, il est utilisé
	public GameObject prefab2D;
	public GameRoom room;
	public bool showIndication = true;
	public bool Using = false;
	
	private InGameGuiHelper guiHelper;
	
	private Transform _indicationPosition;
	
	private bool _isVisible = true;
	
	private NGUIInteractiveItemIndication _indication;
	public NGUIInteractiveItemIndication indication
	{
		get { return _indication; }
		set { _indication = value; }
	}
	
	void Start () {
		initialize();
	}
	
	public void initialize () {
		guiHelper = InGameGuiHelper.GetInstance();
		_indicationPosition = transform.FindChild("indication");
		guiHelper.addIndicationToPickObject(this);
	}
	
	public void kill() {
		if(_indication != null) {
			_indication.setVisibility(false);
		}
	}
	
	public void setVisibility(bool value) {
		_isVisible = value;
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers) {
			r.enabled = _isVisible;
		}
		if(indication) {
			indication.setVisibility(_isVisible);
		}
	}
	
	void Update() {
		if(indication != null && _isVisible) {
			if(_indicationPosition) {
				indication.ShowItem(this, _indicationPosition.position);
			}
			else {
				indication.ShowItem(this, transform.position);
			}
		}
	}
	
	/// <summary>
	/// Kept in the TurnOff field of Item[itemName]; an item missing from the database reads as
	/// false.
	/// </summary>
	public bool isOff {
		get {
			Lua.Result response = DialogueLua.GetItemField(itemName, "TurnOff");
			if(response.HasReturnValue) {
				return response.AsBool;
			}
			Debug.LogWarning("item " + name + " isn't in DataBase");
			return false;
		}
		set {
			DialogueLua.SetItemField(itemName, "TurnOff", value);
		}
	}
	
	/// <summary>
	/// No art here: the use shows as a log line and the object's lights follow its on/off state.
	/// </summary>
	public void playUseAnimation(bool turnOn) {
		Debug.Log("use animation : " + itemName + (turnOn ? " on" : " off"));
		Light[] lights = gameObject.GetComponentsInChildren<Light>();
		foreach(Light l in lights) {
			l.enabled = turnOn;
		}
	}
	
	/// <summary>
	/// Ignored while a conversation runs.
	/// </summary>
	private void OnClick() {
		if(DialogueManager.IsConversationActive) {
			return;
		}
		InventoryManager inventory = InventoryManager.GetInstance();
		inventory.clickedItem = this;
		
		if(prefab2D != null) {
			Debug.Log("pick " + itemName);
			inventory.addToCurrentPlayerInventory(itemName, prefab2D);
			if(room != null) {
				room.removeItem(this);
			}
			else {
				gameObject.SetActive(false);
			}
			if(_indication != null) {
				_indication.remove();
			}
		}
		else {
			Debug.Log("use " + itemName);
			inventory.useItem(this);
		}
	}
}
