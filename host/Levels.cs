/*
 * Builds the scenes of the game's levels, together with the room scenes and the prefabs those
 * scenes load. BuildLevel lays out the camera, an NGUI root with the in-game GUI, pause menu and
 * dialogue UI, then the living room's items, the World with its two rooms, four avatars, the
 * inventory with its conversation triggers and craft recipe, and the camera and input managers.
 * BuildSalon and BuildCuisine each create a room whose portals name each other as "Room#portal".
 * RegisterLevelPrefabs registers item, marker, craft and screen prefabs under Resources paths that
 * BuildLevel and BuildCuisine load while building. Those prefabs are registered in
 * Scenes.Register, ahead of Boot's first scene load.
 */
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.NGUI;

/// <summary>
/// The level scenes (one builder, its opening conversation as argument), the room scenes loaded
/// into them, and the prefabs they load: items, inventory buttons, markers, craft pieces, screens.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Items that get a PickObject in the living room from this list. "lampe" is added separately
	/// because it gets extra components and no 2D prefab.
	/// </summary>
	private static readonly string[] pickableItems = { "ficelle", "baton", "bouton" };
	/// <summary>
	/// Every item here gets an inventory-button prefab and a pick prefab. "cle" is loaded as the
	/// lock's required item and "canne" as the craft result, and neither is placed in a room.
	/// </summary>
	private static readonly string[] prefabItems = { "cle", "ficelle", "baton", "bouton", "canne", "lampe" };

	public static DialogueDatabase DialogueDatabaseAsset()
	{
		// Reads the same text asset that BuildDialogueManager gives the DialogueManager.
		return DialogueDatabase.FromTextAsset(Text("Dialogues/M1"));
	}

	private static void BuildLevel(string openingConversation)
	{
		// The offset (0, 3, -9) matches the one RoomObject gives each room's default camera path.
		GameObject mainCamera = Obj("MainCamera", null, new Vector3(0f, 3f, -9f));
		mainCamera.tag = "MainCamera";
		Camera camera = mainCamera.AddComponent<Camera>();

		GameObject uiRoot = UIRoot("UI Root");
		// The in-game GUI is built before the dialogue manager, which fills the DialogueUI object
		// the GUI creates.
		InGameGuiHelper gui = BuildInGameGui(uiRoot, camera);
		MenuInGame menu = BuildMenuInGame(uiRoot);
		BuildDialogueManager(uiRoot, gui);

		// The rooms' content that stays in the level scene.
		GameObject salonItems = Obj("SalonItems", null);
		foreach (string item in pickableItems)
		{
			// Each item is a child named after itself, which lets FindChild place it below.
			PickObject pick = Add<PickObject>(item, salonItems);
			pick.itemName = item;
			// Loaded from the prefabs registered by RegisterLevelPrefabs, so those must exist
			// before a level scene is built.
			pick.prefab2D = Resources.Load("Prefabs/items/" + item + "2D") as GameObject;
		}
		salonItems.transform.FindChild("ficelle").position = new Vector3(1f, 0f, 1.5f);
		salonItems.transform.FindChild("baton").position = new Vector3(-1f, 0f, 1.5f);
		salonItems.transform.FindChild("bouton").position = new Vector3(0f, 0f, 1.5f);
		PickObject lampe = Add<PickObject>("lampe", salonItems);
		lampe.itemName = "lampe";
		lampe.transform.position = new Vector3(2f, 0f, 1.5f);
		lampe.gameObject.AddComponent<AnimOnUse>();
		// The lamp starts the LAMPE conversation, once, when its TurnOff item value becomes true.
		Trigger(lampe.gameObject, "LAMPE", "Item[\"lampe\"].TurnOff == true");
		// The kitchen's item container stays empty.
		GameObject cuisineItems = Obj("CuisineItems", null);

		World world = Obj("World", null).AddComponent<World>();
		// Each room entry pairs a room name with the container of that room's items.
		world.roomsList = new[] { Room(World.RoomName.Salon, salonItems), Room(World.RoomName.Cuisine, cuisineItems) };
		world.startingConversation = openingConversation;

		GameAvatar angelo = Avatar("Angelo", new Vector3(0f, 0f, 3f));
		GameAvatar lola = Avatar("Lola", new Vector3(1.5f, 0f, 3f));
		GameAvatar victor = Avatar("Victor", new Vector3(-1.5f, 0f, 3f));
		// Papi stands at x = 30, the kitchen room's x position. He is kept out of the inventory's
		// avatars and his avatar is not stored.
		Avatar("Papi", new Vector3(30f, 0f, 3f));
		world.startingSpeaker = angelo.transform;
		world.startingListener = lola.transform;

		InventoryManager inventory = Obj("InventoryManager", null).AddComponent<InventoryManager>();
		// Names and avatars are parallel arrays, matched by index.
		inventory.avatarsNames = new[] { "Angelo", "Lola", "Victor" };
		inventory.avatarsList = new[] { angelo, lola, victor };
		inventory.inGameGUI = gui.gameObject;
		inventory.triggersContainer = Obj("Triggers", null);
		// The PAPI conversation starts once the cane is in Papi's inventory, and PORTE once the
		// stick is in Angelo's.
		Trigger(Obj("papiTrigger", inventory.triggersContainer), "PAPI", "Item[\"canne\"].inInventory == \"Papi\"");
		Trigger(Obj("porteTrigger", inventory.triggersContainer), "PORTE", "Item[\"baton\"].inInventory == \"Angelo\"");
		inventory.recipesContainer = Obj("Recettes", null);
		CraftRecipe canne = Add<CraftRecipe>("canne", inventory.recipesContainer);
		// The recipe's ingredients are the inventory-button prefabs of the string and the stick.
		// Its result is the cane's button prefab.
		canne.ingredients = new[] { InventoryButtonPrefab("ficelle"), InventoryButtonPrefab("baton") };
		canne.resultPrefab = Resources.Load("Prefabs/items/canne2D") as GameObject;

		Obj("CameraManager", null).AddComponent<CameraManager>();
		InputManager input = Obj("InputManager", null).AddComponent<InputManager>();
		input.MainCamera = mainCamera;
	}

	private static World.Room Room(World.RoomName name, GameObject items)
	{
		World.Room room = new World.Room();
		room.name = name;
		room.items = items;
		return room;
	}

	private static GameAvatar Avatar(string name, Vector3 position)
	{
		GameObject go = Obj(name, null, position);
		GameAvatar avatar = go.AddComponent<GameAvatar>();
		avatar.avatarName = name;
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The centre 0.9 and height 1.8 make the box span y = 0 to 1.8, with its bottom on the
		// avatar's position.
		box.center = new Vector3(0f, 0.9f, 0f);
		box.size = new Vector3(0.5f, 1.8f, 0.5f);
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<MeshRenderer>();
		return avatar;
	}

	private static ConversationTrigger Trigger(GameObject go, string conversation, string condition)
	{
		ConversationTrigger trigger = go.AddComponent<ConversationTrigger>();
		trigger.conversation = conversation;
		trigger.condition = condition;
		// Every conversation trigger built here is set to fire only once.
		trigger.once = true;
		return trigger;
	}

	private static InGameGuiHelper BuildInGameGui(GameObject uiRoot, Camera mainCamera)
	{
		InGameGuiHelper gui = Obj("InGameGUI", uiRoot).AddComponent<InGameGuiHelper>();
		GameObject go = gui.gameObject;
		gui.inGameGUI = go;
		// Takes the GUICamera that UIRoot added under the root.
		gui.GUICamera = uiRoot.GetComponentInChildren<Camera>();
		gui.MainCamera = mainCamera;
		gui.ScreenContainer = Obj("ScreenContainer", go);
		gui.ScreenContainer.AddComponent<UIPanel>();
		GameObject screen = gui.ScreenContainer;

		// The inventory is nested as widget, scroll view, grid, with the close button beside the
		// scroll view.
		gui.inventoryContainer = Add<UIWidget>("inventoryContainer", screen);
		gui.inventoryContainer.gameObject.AddComponent<BoxCollider>();
		gui.inventoryScrollView = Add<UIScrollView>("inventoryScrollView", gui.inventoryContainer.gameObject);
		gui.inventoryGrid = Add<UIGrid>("inventoryGrid", gui.inventoryScrollView.gameObject);
		gui.inventoryCloseButton = Button("inventoryCloseButton", gui.inventoryContainer.gameObject);
		gui.inventoryButton = Button("inventoryButton", screen);
		gui.inventoryButtonIndicatorSprite = Add<UISprite>("newItemIndicator", gui.inventoryButton.gameObject);

		// The out arguments fill the GUI's icon fields directly.
		gui.AngeloButton = AvatarButton("Angelo", screen, out gui.AngeloButtonIconOn, out gui.AngeloButtonIconOff);
		gui.LolaButton = AvatarButton("Lola", screen, out gui.LolaButtonIconOn, out gui.LolaButtonIconOff);
		gui.VictorButton = AvatarButton("Victor", screen, out gui.VictorButtonIconOn, out gui.VictorButtonIconOff);

		gui.AstucesFillSprite = Add<UISprite>("AstucesFillSprite", screen);
		AnimateSpriteFill fill = gui.AstucesFillSprite.gameObject.AddComponent<AnimateSpriteFill>();
		fill.targetSprite = gui.AstucesFillSprite;
		// The fill animation's FSM has two states, and TIMER_COMPLETE moves it from "waiting" to
		// "timer complete".
		fill.fsm = gui.AstucesFillSprite.gameObject.AddComponent<PlayMakerFSM>();
		fill.fsm.AddState("waiting");
		fill.fsm.AddState("timer complete");
		fill.fsm.AddTransition("waiting", "TIMER_COMPLETE", "timer complete");

		gui.indicationsContainer = Obj("indications", go);
		gui.preloadedSpritesContainer = Add<UIPanel>("preloadedSprites", go);
		gui.anchorImageGauche = Add<UIAnchor>("imageGauche", go);
		gui.anchorImageDroite = Add<UIAnchor>("imageDroite", go);
		Label("loadingLabel", screen, "").gameObject.AddComponent<LoadingAnimation>();
		// This label is localised through the key "Objectif".
		Label("objectifLabel", screen, "").gameObject.AddComponent<NGUIDialogueSystemLocalisation>().key = "Objectif";

		// An empty holder here, filled with the dialogue UI by BuildDialogueManager.
		gui.DialogueUI = Obj("DialogueUI", go);
		gui.craftManager = BuildCraftContainer(screen);
		return gui;
	}

	private static UIButton AvatarButton(string avatar, GameObject parent, out UISprite iconOn, out UISprite iconOff)
	{
		UIButton button = Button(avatar + "Button", parent);
		button.gameObject.AddComponent<AvatarButton>().avatarName = avatar;
		iconOn = Add<UISprite>(avatar + "IconOn", button.gameObject);
		iconOff = Add<UISprite>(avatar + "IconOff", button.gameObject);
		return button;
	}

	private static CraftManager BuildCraftContainer(GameObject parent)
	{
		GameObject go = Obj("craftContainer", parent);
		go.AddComponent<UIGrid>();
		go.AddComponent<UIWidget>();
		go.AddComponent<BoxCollider>();
		return go.AddComponent<CraftManager>();
	}

	private static MenuInGame BuildMenuInGame(GameObject uiRoot)
	{
		MenuInGame menu = Obj("MenuInGame", uiRoot).AddComponent<MenuInGame>();
		GameObject go = menu.gameObject;
		menu.boutonPause = Button("boutonPause", go);
		menu.boutonAstuces = Button("boutonAstuces", go);
		menu.menuPause = Add<UIPanel>("menuPause", go);
		GameObject pause = menu.menuPause.gameObject;
		menu.boutonReprendre = Button("boutonReprendre", pause);
		menu.boutonRecommencer = Button("boutonRecommencer", pause);
		menu.boutonReglages = Button("boutonReglages", pause);
		menu.boutonRetours = Button("boutonRetours", pause);
		menu.levelObjective = Label("levelObjective", pause, "");
		menu.menuReglages = Add<UIPanel>("menuReglages", go);
		menu.menuReglagesBoutonRetours = Button("menuReglagesBoutonRetours", menu.menuReglages.gameObject);
		AddSettings(menu.menuReglages.gameObject);
		// Pause and settings panels start inactive, so Find and Touchable cannot reach their
		// buttons until the panels are opened.
		pause.SetActive(false);
		menu.menuReglages.gameObject.SetActive(false);
		return menu;
	}

	private static void BuildDialogueManager(GameObject uiRoot, InGameGuiHelper gui)
	{
		DialogueManager manager = Obj("DialogueManager", null).AddComponent<DialogueManager>();
		manager.databaseFile = Text("Dialogues/M1");
		manager.localizedTextFile = Text("Localization");

		GameObject go = gui.DialogueUI;
		NGUIDialogueUIExtended ui = go.AddComponent<NGUIDialogueUIExtended>();
		manager.dialogueUI = ui;
		ui.uiRoot = Obj("dialogueRoot", go);
		GameObject root = ui.uiRoot;
		ui.dialogue.panel = Add<UIPanel>("dialoguePanel", root);
		GameObject panel = ui.dialogue.panel.gameObject;
		ui.dialogue.npcSubtitle = Subtitle("npc", panel);
		// Player and NPC lines share one set of subtitle controls.
		ui.dialogue.pcSubtitle = ui.dialogue.npcSubtitle;
		ui.dialogue.responseMenu.panel = Add<UIPanel>("responses", panel);
		// Exactly two response buttons, each with a label child.
		ui.dialogue.responseMenu.buttons = new[] { ResponseButton("response1", ui.dialogue.responseMenu.panel.gameObject), ResponseButton("response2", ui.dialogue.responseMenu.panel.gameObject) };
		ui.continueButton = Button("continueButton", root);
		ui.alert.panel = Add<UIPanel>("alertPanel", root);
		ui.alert.line = Label("alertLabel", ui.alert.panel.gameObject, "");

		ui.tutoriels = new NGUITutorielControl();
		ui.tutoriels.title = Label("tutorielTitle", root, "");
		ui.tutoriels.message = Subtitle("tutoriel", root);
		ui.hints = new NGUIHintsControl();
		ui.hints.hintNumber = Label("hintNumber", root, "");
		ui.hints.message = Subtitle("hint", root);
		ui.cinematics = new NGUITutorielControl();
		ui.cinematics.message = Subtitle("cinematic", root);
	}

	private static NGUISubtitleControls Subtitle(string prefix, GameObject parent)
	{
		NGUISubtitleControls controls = new NGUISubtitleControls();
		controls.panel = Add<UIPanel>(prefix + "MessagePanel", parent);
		// Only the "npc" prefix uses the names subtitleLine and portraitName. "hint", for example,
		// gives hintMessagePanel, hintLine and hintPortraitName.
		controls.line = Label(prefix == "npc" ? "subtitleLine" : prefix + "Line", controls.panel.gameObject, "");
		controls.portraitName = Label(prefix == "npc" ? "portraitName" : prefix + "PortraitName", controls.panel.gameObject, "");
		return controls;
	}

	private static UIButton ResponseButton(string name, GameObject parent)
	{
		UIButton button = Button(name, parent);
		Label(name + "Label", button.gameObject, "");
		return button;
	}

	// ---------- rooms ----------

	private static GameRoom RoomObject(string name, Vector3 position)
	{
		// Each call makes a new ROOMS container, so a room scene has one per room it builds.
		GameObject rooms = Obj("ROOMS", null);
		GameObject go = Obj(name, rooms, position);
		GameRoom room = go.AddComponent<GameRoom>();
		room.roomName = name;
		// A 10 by 4 by 10 box around the room's position.
		go.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 10f);
		Add<Light>("light", go);
		room.defaultAnimator = Add<CameraPathAnimator>("cameraPath", go);
		// For the kitchen at (30, 0, 0), the default camera path is at (30, 3, -9).
		room.defaultAnimator.transform.position = position + new Vector3(0f, 3f, -9f);
		return room;
	}

	private static NavMeshPortal Portal(string name, string target, GameRoom room, Vector3 position)
	{
		GameObject go = Obj(name, room.gameObject, position);
		NavMeshPortal portal = go.AddComponent<NavMeshPortal>();
		portal.portalName = name;
		// Targets are written "Room#portal", naming the room and the portal to arrive at.
		portal.targetPortalName = target;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		Obj("indication", go).transform.localPosition = new Vector3(0f, 1.5f, 0f);
		// pathAnimator is private, so reflection sets it to the room's default camera path.
		typeof(NavMeshPortal).GetField("pathAnimator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(portal, room.defaultAnimator);
		return portal;
	}

	private static void BuildSalon()
	{
		GameRoom salon = RoomObject("Salon", Vector3.zero);
		Portal("porteCuisine", "Cuisine#porteSalon", salon, new Vector3(4f, 0f, 5f));
		GameObject tele = Obj("tele", salon.gameObject, new Vector3(-3f, 1f, 4.5f));
		tele.AddComponent<MeshRenderer>();
		tele.AddComponent<TVScreenMaterial>();
		// On the way to the kitchen door the camera switches to the door's path.
		GameObject trigger = Obj("cameraSwitch", salon.gameObject, new Vector3(2.5f, 1f, 4f));
		BoxCollider box = trigger.AddComponent<BoxCollider>();
		// A trigger volume, not a solid box.
		box.isTrigger = true;
		box.size = new Vector3(1f, 2f, 2f);
		CameraSwitchTrigger cameraSwitch = trigger.AddComponent<CameraSwitchTrigger>();
		// The door's own camera path sits at (4, 3, -5), a child of the room.
		cameraSwitch.pathAnimator = Obj("cameraPathPorte", salon.gameObject, new Vector3(4f, 3f, -5f)).AddComponent<CameraPathAnimator>();
	}

	private static void BuildCuisine()
	{
		GameRoom cuisine = RoomObject("Cuisine", new Vector3(30f, 0f, 0f));
		// Paired with the living room's porteCuisine, each naming the other.
		Portal("porteSalon", "Salon#porteCuisine", cuisine, new Vector3(26f, 0f, 5f));
		GameObject go = Obj("serrure", cuisine.gameObject, new Vector3(31f, 1f, 2f));
		go.AddComponent<BoxCollider>();
		DropZone zone = go.AddComponent<DropZone>();
		zone.zoneName = "serrure";
		zone.showIndication = true;
		// The lock accepts the PickObject of the registered "cle" pick prefab.
		zone.requiredItem = (Resources.Load("Prefabs/items/cle") as GameObject).GetComponent<PickObject>();
		zone.state_on = Obj("serrureOuverte", go);
		zone.state_off = Obj("serrureFermee", go);
		// The SERRURE conversation starts once, when the lock's DropSuccess value becomes true.
		zone.ConversationTrigger = Trigger(Obj("serrureTrigger", go), "SERRURE", "Item[\"serrure\"].DropSuccess == true");
	}

	// ---------- prefabs ----------

	private static InventoryButton InventoryButtonPrefab(string item)
	{
		// Returns the inventory button registered for the item under its "2D" path.
		return (Resources.Load("Prefabs/items/" + item + "2D") as GameObject).GetComponent<InventoryButton>();
	}

	private static void RegisterLevelPrefabs()
	{
		foreach (string item in prefabItems)
		{
			GameObject button = Obj(item + "2D", null);
			InventoryButton inventoryButton = button.AddComponent<InventoryButton>();
			inventoryButton.itemName = item;
			button.AddComponent<UIButton>();
			button.AddComponent<BoxCollider>();
			// The spring is attached but disabled.
			button.AddComponent<SpringPosition>().enabled = false;
			Resources.Register("Prefabs/items/" + item + "2D", button);

			GameObject pick = Obj(item, null);
			PickObject pickObject = pick.AddComponent<PickObject>();
			pickObject.itemName = item;
			// The lamp's pick prefab has no inventory button. Every other item links to the button
			// built just above.
			pickObject.prefab2D = item == "lampe" ? null : button;
			// Button and pick prefab refer to each other, so either can produce the other.
			inventoryButton.prefab = pick;
			Resources.Register("Prefabs/items/" + item, pick);
		}

		foreach (string kind in new[] { "IndicationInteractiveItem", "IndicationDropZone" })
		{
			GameObject marker = Obj(kind, null);
			NGUIInteractiveItemIndication indication = marker.AddComponent<NGUIInteractiveItemIndication>();
			indication.sprites = new[] { Add<UISprite>("sprite", marker) };
			// A straight curve from 0 at time 0 to 1 at time 1.
			indication.Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			marker.AddComponent<UIButton>();
			marker.AddComponent<BoxCollider>();
			Resources.Register("Prefabs/NGUI/" + kind, marker);
		}

		GameObject craftZone = Obj("CraftDropZone", null);
		craftZone.AddComponent<UIWidget>();
		craftZone.AddComponent<BoxCollider>();
		craftZone.AddComponent<CraftDropZone>();
		craftZone.AddComponent<ShakeUIWidget>();
		Resources.Register("Prefabs/NGUI/craft/CraftDropZone", craftZone);
		Resources.Register("Prefabs/NGUI/craft/plusSign", Add<UISprite>("plusSign", null).gameObject);
		Resources.Register("Prefabs/NGUI/craft/egalSign", Add<UISprite>("egalSign", null).gameObject);

		Resources.Register("images avatars/Angelo", Add<UISprite>("Angelo", null).gameObject);
		Resources.Register("Prefabs/intro/intro1", Add<UISprite>("intro1", null).gameObject);
		for (int i = 1; i <= 3; i++)
		{
			// Three tutorial screens, tuto1 to tuto3.
			Resources.Register("Prefabs/ecranTutos/tuto" + i, Add<UISprite>("tuto" + i, null).gameObject);
		}

		GameObject transition = Obj("SMLoadingTransition", null);
		// The loading transition carries a label child named "loading".
		transition.AddComponent<SMLoadingTransition>().label = Label("loading", transition, "");
		Resources.Register("Transitions/SMLoadingTransition", transition);
	}
}
