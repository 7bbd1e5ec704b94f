/*
 * Registers and builds the menu scenes, and supplies the helpers every scene builder uses.
 * Register maps each scene name to its builder in build order and hands the two prefab builders to
 * Engine.Deferred. Builders create named objects with Obj, Add, Label and Button and fill the
 * script fields the game reads. Scripts often find these objects by name, so renaming one can
 * break a lookup. ResetGameStatics clears the game's static state between boots.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes and prefabs as Unity's editor holds them: just the objects and field values the
/// scripts look up, no art. Menu screens here, the level and its rooms in Levels.
/// </summary>
public static partial class Scenes
{
	/// <summary>Build order: 0 start, 1 splashScreen, then the others.</summary>
	public static void Register()
	{
		// Registration order is the build index, so "start" is 0 and "splashScreen" is 1.
		Engine.RegisterScene("start", BuildStart);
		Engine.RegisterScene("splashScreen", BuildSplashScreen);
		Engine.RegisterScene("NewGame", BuildNewGame);
		Engine.RegisterScene("Settings", BuildSettings);
		Engine.RegisterScene("Univers", BuildUnivers);
		Engine.RegisterScene("Credits", BuildCredits);
		Engine.RegisterScene("Level_completed", BuildLevelCompleted);
		// Both level scenes use one builder and differ only in the opening conversation's name.
		Engine.RegisterScene("M1_N1_PA", () => BuildLevel("INTRO"));
		Engine.RegisterScene("M1_N2_PA", () => BuildLevel("M1_N2"));
		Engine.RegisterScene("Salon", BuildSalon);
		Engine.RegisterScene("Cuisine", BuildCuisine);
		Engine.RegisterScene("VideoTest", BuildVideoTest);
		// Prefabs are assets: built with the lifecycle held back, then registered.
		Engine.Deferred(RegisterMenuPrefabs);
		Engine.Deferred(RegisterLevelPrefabs);
	}

	/// <summary>The scripts' lazy singletons belong to the process: a new boot starts them afresh.</summary>
	public static void ResetGameStatics()
	{
		// Open generic type definitions are skipped because their static fields cannot be set
		// through reflection.
		foreach (Type type in typeof(World).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Constants and readonly statics are left as they are, and every other static
				// field is set to null.
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
			}
		}
	}

	// ---------- building blocks ----------

	public static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			// A new child starts at its parent's position.
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, Vector3 position)
	{
		GameObject go = Obj(name, parent);
		// The position is set after parenting and is in world space. porteSalon at (26, 0, 5)
		// under the kitchen at (30, 0, 0) ends at local (-4, 0, 5).
		go.transform.position = position;
		return go;
	}

	public static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	public static UIButton Button(string name, GameObject parent)
	{
		UIButton button = Add<UIButton>(name, parent);
		// Every button gets a BoxCollider, whose enabled state decides whether Touchable accepts
		// it.
		button.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	/// <summary>NGUI widgets live under a root far above the rooms, so their boxes stay out of the rooms' rays.</summary>
	public static GameObject UIRoot(string name)
	{
		GameObject root = Obj(name, null, new Vector3(0f, 1000f, 0f));
		Camera camera = Add<Camera>("GUICamera", root);
		// The GUI camera is orthographic.
		camera.isOrthoGraphic = true;
		return root;
	}

	public static TextAsset Text(string path)
	{
		// Gives null when the resource is missing or is not a TextAsset.
		return Resources.Load(path) as TextAsset;
	}

	// ---------- menu screens ----------

	private static void BuildStart()
	{
		Obj("StartScene", null).AddComponent<StartScene>();
		AudioManager audio = Obj("AudioManager", null).AddComponent<AudioManager>();
		// Each clip is named after the field that holds it.
		foreach (FieldInfo field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
		{
			// Filling these fields gives every AudioClip field of the AudioManager a non-null
			// clip.
			AudioClip clip = new AudioClip();
			clip.name = field.Name;
			field.SetValue(audio, clip);
		}
		Obj("WRPVideoPlayer", null).AddComponent<WRPVideoPlayer>();
	}

	private static void BuildSplashScreen()
	{
		GameObject root = UIRoot("UI Root");
		SplashScreenMenu menu = Obj("SplashScreenMenu", root).AddComponent<SplashScreenMenu>();
		menu.localisationTable = Text("Localization");
		menu.boutonJouer = Button("boutonJouer", menu.gameObject);
		menu.boutonReglages = Button("boutonReglages", menu.gameObject);
		menu.boutonUnivers = Button("boutonUnivers", menu.gameObject);
		menu.GameTitle = Label("GameTitle", menu.gameObject, "La maison des enfants");
		// The title is forced to upper case.
		menu.GameTitle.gameObject.AddComponent<NGUIForceCase>().toUpperCase = true;

		UIAnchorAuto anchor = Obj("UIAnchorAuto", root).AddComponent<UIAnchorAuto>();
		anchor.localisationTable = menu.localisationTable;
		anchor.ReferenceAtlas = Add<UIAtlas>("ReferenceAtlas", anchor.gameObject);
		// These names match the atlas and font objects RegisterMenuPrefabs registers under
		// "Atlases/Atlas" and "Fonts/Font" plus SD, HD or SHD.
		anchor.SDAtlasName = "AtlasSD";
		anchor.HDAtlasName = "AtlasHD";
		anchor.SHDAtlasName = "AtlasSHD";
		anchor.ReferenceFont = Add<UIFont>("ReferenceFont", anchor.gameObject);
		anchor.SDFontName = "FontSD";
		anchor.HDFontName = "FontHD";
		anchor.SHDFontName = "FontSHD";
		anchor.ReferenceFontBis = Add<UIFont>("ReferenceFontBis", anchor.gameObject);
		anchor.SDFontNameBis = "FontSDBis";
		anchor.HDFontNameBis = "FontHDBis";
		anchor.SHDFontNameBis = "FontSHDBis";
		anchor.screenWidthLabel = Label("screenWidth", anchor.gameObject, "");
		anchor.screenHeightLabel = Label("screenHeight", anchor.gameObject, "");
	}

	private static void BuildNewGame()
	{
		MenuNewGame menu = Obj("MenuNewGame", UIRoot("UI Root")).AddComponent<MenuNewGame>();
		menu.boutonNouvellePartie = Button("boutonNouvellePartie", menu.gameObject);
		menu.boutonContinuer = Button("boutonContinuer", menu.gameObject);
		menu.boutonRetours = Button("boutonRetours", menu.gameObject);
	}

	private static void BuildSettings()
	{
		GameObject screen = Obj("SettingsScreen", UIRoot("UI Root"));
		AddSettings(screen);
	}

	/// <summary>The settings widgets; the in-game menu's settings panel reuses them.</summary>
	public static ScreenSettings AddSettings(GameObject parent)
	{
		ScreenSettings settings = Obj("ScreenSettings", parent).AddComponent<ScreenSettings>();
		GameObject panel = Obj("settingsPanel", settings.gameObject);
		settings.sfxSlider = Add<UISlider>("sfxSlider", panel);
		settings.musicSlider = Add<UISlider>("musicSlider", panel);
		settings.languageLabel = Label("languageLabel", panel, "");
		settings.languagePreviousButton = Button("languagePreviousButton", panel);
		settings.languageNextButton = Button("languageNextButton", panel);
		settings.tutorialButton = Button("tutorialButton", panel);
		// Only the settings panel is listed as a parent to hide.
		settings.ParentsToHide = new[] { panel };
		return settings;
	}

	private static void BuildUnivers()
	{
		Univers univers = Obj("Univers", UIRoot("UI Root")).AddComponent<Univers>();
		univers.boutonCredits = Button("boutonCredits", univers.gameObject);
		univers.boutonTelvoNia = Button("boutonTelvoNia", univers.gameObject);
		univers.boutonMonLudo = Button("boutonMonLudo", univers.gameObject);
		univers.fondCredits = Obj("fondCredits", univers.gameObject);
		univers.fondTelvoNia = Obj("fondTelvoNia", univers.gameObject);
		univers.fondMonLudo = Obj("fondMonLudo", univers.gameObject);
	}

	private static void BuildCredits()
	{
		Label("credits", UIRoot("UI Root"), "Credits");
	}

	private static void BuildLevelCompleted()
	{
		MenuEndGame menu = Obj("MenuEndGame", UIRoot("UI Root")).AddComponent<MenuEndGame>();
		menu.boutonNouvellePartie = Button("boutonNouvellePartie", menu.gameObject);
		menu.boutonContinuer = Button("boutonContinuer", menu.gameObject);
	}

	private static void BuildVideoTest()
	{
		VideoPlayer player = Obj("VideoPlayer", null).AddComponent<VideoPlayer>();
		// Two video file names are given.
		player.urls = new[] { "MP4_SD.mp4", "MP4_HD.mp4" };
	}

	private static void RegisterMenuPrefabs()
	{
		AudioClip music = new AudioClip();
		music.name = "musiqueMaison";
		// The music clip is registered under its own name as the resource path.
		Resources.Register(music.name, music);
		// Each quality gets an atlas, a font and a second "Bis" font, nine prefabs in all.
		foreach (string quality in new[] { "SD", "HD", "SHD" })
		{
			Resources.Register("Atlases/Atlas" + quality, Obj("Atlas" + quality, null).AddComponent<UIAtlas>().gameObject);
			Resources.Register("Fonts/Font" + quality, Obj("Font" + quality, null).AddComponent<UIFont>().gameObject);
			Resources.Register("Fonts/Font" + quality + "Bis", Obj("Font" + quality + "Bis", null).AddComponent<UIFont>().gameObject);
		}

		GameObject panel = Obj("PanelTutoriels", null);
		MenuTutoriels menu = panel.AddComponent<MenuTutoriels>();
		menu.boutonPrevious = Button("boutonPrevious", panel);
		menu.boutonNext = Button("boutonNext", panel);
		menu.boutonClose = Button("boutonClose", panel);
		menu.grid = Add<UIGrid>("slides", panel);
		// Slide cells are 2600 units apart.
		menu.grid.cellWidth = 2600;
		menu.grid.gameObject.AddComponent<SpringPosition>().enabled = false;
		// Three empty slides, slide1 to slide3.
		for (int i = 1; i <= 3; i++) Obj("slide" + i, menu.grid.gameObject);
		menu.title = Label("tutoTitle", panel, "");
		menu.description = Label("tutoDescription", panel, "");
		menu.gridProgression = Add<UIGrid>("gridProgression", panel);
		Obj("point1", menu.gridProgression.gameObject);
		// The bubble sits between point1 and point2 in child order.
		menu.gridProgressionBulle = Obj("bulle", menu.gridProgression.gameObject).transform;
		Obj("point2", menu.gridProgression.gameObject);
		// The tutorial panel reads the same dialogue database as the level's DialogueManager.
		menu.database = DialogueDatabaseAsset();
		Resources.Register("Prefabs/NGUI/Screens/PanelTutoriels", panel);
	}
}
