using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

public class InGameGuiHelper : MonoBehaviour
{
	//GameObjects
	public GameObject inGameGUI; //Le container complet de la GUI in GAme
	public GameObject DialogueUI; //Le container des Dialogues
	public GameObject ScreenContainer; //Le container de l'interface principale
	public GameObject loadingScreen;

	//corchet
	public UIWidget inventoryContainer; //le conteneur de l'inventaire : sprit de fond etc.
	public CraftManager craftManager;

	//inventaire
	public UIGrid inventoryGrid;
	public UIScrollView inventoryScrollView; //le scroll view contenant la grille des ingredients
	public UIButton inventoryButton; //le bouton de la window contenant la grille des ingédients
	public UIButton inventoryCloseButton; //le bouton pour fermer l'inventaire
	public UISprite inventoryButtonIndicatorSprite; //sprite disparaissant quand il n'y a plus de fragment dans l'inventaire
	public UIButton AngeloButton;
	public UIButton LolaButton;
	public UIButton VictorButton;
	public UISprite AngeloButtonIconOn;
	public UISprite LolaButtonIconOn;
	public UISprite VictorButtonIconOn;
	public UISprite AngeloButtonIconOff;
	public UISprite LolaButtonIconOff;
	public UISprite VictorButtonIconOff;
	
	//astuce
	public UIButton AstucesButton; //Bouton de l'interface principale : ouvre le dialogue des astuces
	public UISprite AstucesFillSprite; //Cercle ronge l iniquant l'actvitité et le délai des astuces
	public UISprite TouchPosition;
	
	//virtual magnet : indications
	public GameObject indicationsContainer; //container des indications : super container pour empecher les indications de produir des clics.
	
	//dialogueManager : avatars
	public UIPanel preloadedSpritesContainer; //container des sprits pre-loadés pour mettre en cache (évite le lag des dialogues à la première diffusion)
	public UIAnchor anchorImageGauche; //ancre de l'image de gauche des dialogues
	public UIAnchor anchorImageDroite; //ancre de l'image de droite des dialogues
	public GameObject miniMap;
	
	//cameras
	public Camera GUICamera; //La caméra dont le GUI dépend
	public Camera MainCamera;
	public Camera CinematicsCamera;
	public Camera BlendCamera;
	private GameObject currentImageGauche;
	private GameObject currentImageDroite;
	private string currentImageGaucheName;
	private string currentImageDroiteName;
	
	//Scripts
	private InventoryManager inventory;
	private UIPanel ScreenContainerPanel;
	private int indicationCount; //compteur pour incrementer le nom des indications
	
	public bool DebugShowQuestStatus = true; //affiche l'avancement de la quete / debug uniquement.
	public bool DebugShowCurrentPlan = true; //affiche le plan courrant. / debug uniquement.
	public float hintDelayInSeconds = 5f;
	public int maxNumberOfHints = 3;
	public List<GameObject> indications = new List<GameObject>();
	
	//singleton pattern
	private static InGameGuiHelper instance = null;
	/// <summary>
	/// Lazy lookup: the first caller finds the scene's component; returns null while none is
	/// loaded, and a destroyed instance still compares equal to null, so it is searched for again.
	/// </summary>
	public static InGameGuiHelper GetInstance()
	{
		if(instance == null)
		{
			// Search for existing instance.
			instance = (InGameGuiHelper)FindObjectOfType(typeof(InGameGuiHelper));
		}
		return instance;
	}

	// Use this for initialization
	void Start ()
	{
		inventory = InventoryManager.GetInstance();
		ScreenContainerPanel = ScreenContainer.GetComponent<UIPanel>();

		// The saved language is applied at startup so labels localised afterwards use it.
		Localization.language = GameEnvironment.Instance.getSavedLanguage();

	}

	//Methode d'initialisation du dialogue manager.
	public void initDialogueManager(){
		// Both observers fire on every dialogue entry, so the handlers run even when the variable
		// did not change and must tolerate being called repeatedly with the same value.
		DialogueManager.AddLuaObserver("Variable['imageGauche']", PixelCrushers.DialogueSystem.LuaWatchFrequency.EveryDialogueEntry, OnImageGaucheChanged);
		DialogueManager.AddLuaObserver("Variable['imageDroite']", PixelCrushers.DialogueSystem.LuaWatchFrequency.EveryDialogueEntry, OnImageDroiteChanged);
	}
	
	/// <summary>
	/// True lets the device use its own sleep setting; false keeps the screen on during play.
	/// </summary>
	public void allowDimming(bool value){
		if (value) {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		} else {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	
	//dialogueManager : avatars
	private void OnImageGaucheChanged(PixelCrushers.DialogueSystem.LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue)
	{
		Debug.Log("changing image gauche to "+ newValue.AsString);

		string val = newValue.AsString;
		// An empty value clears the current left portrait; the reference itself is not reset.
		if(val == string.Empty && currentImageGauche){
			removeImage(currentImageGauche);
		}

		if(val != string.Empty){
			// The name is a path under a Resources folder; an unknown name loads null and the
			// current portrait is left as it is.
			GameObject prefab = Resources.Load<GameObject>("images avatars/"+val);
			if(prefab){
				Vector3 oldPos = prefab.transform.position;
				// A portrait already shown is removed first, even with the same name, so one copy
				// stays under the anchor.
				if(currentImageGauche){
					removeImage(currentImageGauche);
				}
				currentImageGaucheName = val;
				currentImageGauche = NGUITools.AddChild(anchorImageGauche.gameObject, prefab);
				Debug.Log(oldPos +">>"+ currentImageGauche.transform.position);
			}
		}
		
	}
	private void OnImageDroiteChanged(PixelCrushers.DialogueSystem.LuaWatchItem luaWatchItem, PixelCrushers.DialogueSystem.Lua.Result newValue)
	{
		Debug.Log("changing image droite to "+ newValue.AsString);
		string val = newValue.AsString;
		// Same rules as the left side: empty clears, an unknown name changes nothing.
		if(val == string.Empty && currentImageDroite){
			removeImage(currentImageDroite);
		}
		if(val != string.Empty){
			GameObject prefab = Resources.Load<GameObject>("images avatars/"+val);
			if(prefab){
				if(currentImageDroite){
					removeImage(currentImageDroite);
				}
				currentImageDroiteName = val;
				currentImageDroite = NGUITools.AddChild(anchorImageDroite.gameObject, prefab);
			}
		}
	}

	/// <summary>
	/// Detaching before destroying takes the image out of the anchor at once, since destruction
	/// only happens at the end of the frame.
	/// </summary>
	private void removeImage(GameObject imageToRemove){
		if(imageToRemove!= null){
			imageToRemove.transform.parent = null;
			NGUITools.Destroy(imageToRemove);
		}
	}
	//+++++++++++++++++++++++++++++++++++++++++++
	//Indications
	//+++++++++++++++++++++++++++++++++++++++++++
	public void onCurrentRoomChange(GameRoom currentRoom){
		
		// Every marker of the previous room is destroyed and the list is replaced, so markers
		// never survive a room change.
		foreach (GameObject indication in indications) {
			NGUITools.Destroy(indication.gameObject);
		}
		indications = new List<GameObject>();
		
		// Null entries in the room lists are skipped.
		foreach (NavMeshPortal portal in currentRoom.portals) {
			if (portal != null && portal.showIndication){
				addIndication(portal,null);
			}
		}
		
		foreach (PickObject pickObject in currentRoom.registeredItems) {
			if (pickObject != null && pickObject.showIndication){
				addIndication(null,pickObject);
			}
		}
	}

	//+++++++++++++++++++++++++++++++++++++++++++
	//Indications
	//+++++++++++++++++++++++++++++++++++++++++++
	public void addIndicationToPortal(NavMeshPortal portal)
	{
		// Each helper links the marker and its target both ways so either side can reach the
		// other.
		NGUIInteractiveItemIndication instance = instanciateIndication(portal.portalName,"IndicationInteractiveItem");
		instance.item = portal.gameObject;
		portal.indication = instance;
		instance.portal = portal;
	}

	public void addIndicationToDropZone(DropZone zone)
	{
		NGUIInteractiveItemIndication instance = instanciateIndication(zone.zoneName,"IndicationDropZone");
		instance.item = zone.gameObject;
		zone.indication = instance;
		instance.zone = zone;
	}
	
	public void addIndicationToPickObject(PickObject item)
	{
		NGUIInteractiveItemIndication instance = instanciateIndication(item.itemName,"IndicationInteractiveItem");
		instance.item = item.gameObject;
		item.indication = instance;
		instance.pickobject = item;
	}
	
	private NGUIInteractiveItemIndication instanciateIndication(string pName, string prefabName)
	{
		//correction de bug sur le nom d'indication : sinon les chiffres sont enlevés : ce qui donne des doublons sur certains noms d'objets.
		string objectIndicationName = "i_"+indicationCount+"_item_"+pName;
		var prefab = Resources.Load("Prefabs/NGUI/"+prefabName, typeof(GameObject)) as GameObject;
		var prefabScript = prefab.GetComponent<NGUIInteractiveItemIndication>();
		// This writes onto the loaded prefab asset, not the copy; the value reaches the copy
		// because it is cloned afterwards.
		prefabScript.chatMapperName = pName;
		
		// Markers go under indicationsContainer, so hiding that container hides all of them at
		// once.
		GameObject go = NGUITools.AddChild(indicationsContainer, prefab);
		go.transform.name = objectIndicationName;
		
		indicationCount++;
		
		return go.GetComponent<NGUIInteractiveItemIndication>();
	}

	private void addIndication(NavMeshPortal portal, PickObject pickobject ){
	}

	//Permet de switcher l'interface visible en jeu.
	public void showInGameGui(bool value)
	{
		// Disabling the panel hides the main interface without deactivating its objects.
		ScreenContainerPanel.enabled = value;
		if(miniMap){
			miniMap.SetActive(value);
		}

		indicationsContainer.SetActive(value);
		// Hiding the interface also hides the inventory and the markers.
		showInventory(value);
	}
	
	/**
	 * Montre l'inventaire.
	 * True : montrer , false : cacher 
	 */
	public void showInventory(bool value){
		inventoryScrollView.gameObject.SetActive(value);
	}
	
	public void refreshAvatarIcons(){
		if(inventory != null){
			inventory.AngeloAvatar.refreshIcons();
			inventory.LolaAvatar.refreshIcons();
			inventory.VictorAvatar.refreshIcons();
		}
	}
	
	//+++++++++++++++++++++++++++++++++++++++++++
	//UPDATE
	//+++++++++++++++++++++++++++++++++++++++++++
	void Update ()
	{
	}
	//++++++++++++++++++++++++++++++++++++++++++


	//++++++++++++++++++++++++++++++++++++++++++
	//Debug pendant le jeu
	//++++++++++++++++++++++++++++++++++++++++++
	void OnGUI()
	{
		string msg = string.Empty;
		// Debug overlay only runs in the editor.
		if(Application.isEditor && DebugShowCurrentPlan){
			PixelCrushers.DialogueSystem.Lua.Result result = PixelCrushers.DialogueSystem.DialogueLua.GetVariable("CurrentPlan");
			if (result.HasReturnValue) 
			{
				msg += "Current Plan : " + result.AsString + "\n";
			}
		}
		//GUI window du montrant les requêtes et leur status dans le dialogue manager
		if(Application.isEditor && DebugShowQuestStatus){
			var quests = QuestLog.GetAllQuests();
			foreach (var q in quests)
			{
				string questState = QuestLog.GetQuestState(q).ToString();
				// Unassigned quests are left out so only started quests are listed.
				if (questState != "unassigned") // Skip unassigned quests.
				{
					msg += q + " (" + questState + ")" + "\n";
					string desc = QuestLog.GetQuestDescription(q);
					if (desc != null) msg += desc + "\n";
				}
			}
		}
		
		// Nothing is drawn when both debug options produce no text.
		if(msg != string.Empty){
			GUI.Label(new Rect(20,110, 200, 500), msg);
		}
	}
	//+++++++++++++++++++++++++++++++++++++++++++++++++++++++
}
