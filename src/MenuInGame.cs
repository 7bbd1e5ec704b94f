/*
 * Drives the in-game pause menu. The pause button sets gamePaused, whose setter hides the
 * indications, shows the pause panel, refreshes the language and objective text, and stops time.
 * Resume reverses each of these. Restart and back restore normal time before leaving the level.
 * Closing the settings panel saves volumes and reapplies the language.
 */
using UnityEngine;

public class MenuInGame : MonoBehaviour
{
	private InGameGuiHelper GUIHelper;
	public UIButton boutonPause;
	public UIButton boutonAstuces;
	public UIButton boutonReprendre;
	public UIButton boutonRecommencer;
	public UIButton boutonReglages;
	public UIButton boutonRetours;

	public UIPanel menuPause;
	public UIPanel menuReglages;
	public UIButton menuReglagesBoutonRetours;
	public UILabel levelObjective;
	private bool _gamePaused;
	
	/// <summary>
	/// Timescale is read back through the property after the backing field is set, so it becomes 0
	/// while paused and 1 otherwise. GUIHelper must already be fetched in Start before the first
	/// assignment.
	/// </summary>
	private bool gamePaused { get{return _gamePaused;} 
		set{
			_gamePaused = value;
			GUIHelper.indicationsContainer.SetActive(!_gamePaused);
			menuPause.gameObject.SetActive(_gamePaused);
			updateSavedLanguage();
			Time.timeScale = gamePaused ? 0f : 1f;
		} 
	}

	//+++++++++++++++++++++++++++++++++++
	void Start ()
	{
		GUIHelper = InGameGuiHelper.GetInstance();

		boutonPause.onClick.Add(new EventDelegate(onClipOnButtonPause));
		boutonAstuces.onClick.Add(new EventDelegate(onClipOnButtonAstuce));

		boutonReprendre.onClick.Add(new EventDelegate(onClipOnButtonReprendre));
		boutonRecommencer.onClick.Add(new EventDelegate(onClipOnButtonRecommencer));
		boutonReglages.onClick.Add(new EventDelegate(onClipOnButtonReglages));
		boutonRetours.onClick.Add(new EventDelegate(onClipOnButtonRetours));
		menuReglagesBoutonRetours.onClick.Add(new EventDelegate(onClipOnMenuReglagesBoutonRetours));
	} 

	//++++++++++++++++++++++++++++++++++++++
	private void onClipOnButtonPause(){
		// While paused the screen may dim per the system setting; resuming sets it never to sleep.
		gamePaused = true;
		GUIHelper.allowDimming(true);
	}

	private void onClipOnButtonAstuce(){
		InventoryManager.GetInstance().onAstucesClic();
	}

	private void onClipOnButtonReprendre(){
		gamePaused = false;
		GUIHelper.allowDimming(false);
	}

	private void onClipOnButtonRecommencer(){
		// These buttons are only reachable while paused: time runs again before leaving the level.
		Time.timeScale = 1f;
    	World.GetInstance().reloadCurrentLevel();
	}
	
	private void onClipOnButtonReglages(){
		menuReglages.gameObject.SetActive(true);
	}
	
	private void onClipOnButtonRetours(){
		Time.timeScale = 1f;
		GameEnvironment.Instance.SceneManager.LoadScreen("splashScreen");
	}
	
	private void onClipOnMenuReglagesBoutonRetours(){
		// Volumes are saved first, then the language is reapplied so a language chosen in settings
		// updates the objective text at once.
		AudioManager.GetInstance().saveVolumes();
		updateSavedLanguage();
		menuReglages.gameObject.SetActive(false);
	}

	private void updateSavedLanguage(){
		Localization.language = GameEnvironment.Instance.getSavedLanguage();
		PixelCrushers.DialogueSystem.DialogueManager.SetLanguage(Localization.language);
		
		// The objective label key is built from the Lua variable, e.g. CurrentPlan 3 gives the key
		// ResumePlan3.
		string questIdMsg = "ResumePlan"+PixelCrushers.DialogueSystem.DialogueLua.GetVariable("CurrentPlan").AsString;
		levelObjective.text = Localization.Get(questIdMsg);
	}
	
	//++++++++++++++++++++
	void Update ()
	{
	}
}
