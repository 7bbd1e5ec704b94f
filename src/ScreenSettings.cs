/*
 * Drives the settings screen: two sliders set the audio manager's effects and music volumes, two
 * buttons cycle through the known localisation languages, and a button opens a tutorial panel.
 * Start copies the stored volumes into the sliders, finds the saved language's index and creates
 * the tutorial panel hidden. Volume changes only mark the settings dirty, and Update saves them at
 * most once per frame. Each language change is written to PlayerPrefs and applied immediately.
 */
using UnityEngine;

public class ScreenSettings : MonoBehaviour {

	public UISlider sfxSlider;
	public UISlider musicSlider;
	public UILabel languageLabel;
	public UIButton languagePreviousButton;
	public UIButton languageNextButton;
	public UIButton tutorialButton;

	private AudioManager audioManager;
	private bool invalid = false;

	private int currentLanguageID;

	private GameObject tutoriels;
	public GameObject[] ParentsToHide;

	// Use this for initialization
	void Start () {
		audioManager = AudioManager.GetInstance();
		if(sfxSlider != null)
		{
			sfxSlider.fillDirection = UIProgressBar.FillDirection.LeftToRight;
			sfxSlider.value = audioManager.volumeSFX;
			sfxSlider.ForceUpdate();
			// The handler is registered after the initial value is set, so loading the stored
			// volume does not mark the settings dirty.
			sfxSlider.onChange.Add (new EventDelegate (this, "sfxSliderValueChange"));
		}
		if(musicSlider != null)
		{
			musicSlider.fillDirection = UIProgressBar.FillDirection.LeftToRight;
			musicSlider.value = audioManager.volumeMusic;
			musicSlider.ForceUpdate();
			musicSlider.onChange.Add (new EventDelegate (this, "musicSliderValueChange"));
		}

		languagePreviousButton.onClick.Add(new EventDelegate(onClipOnButtonPreviousLanguage));
		languageNextButton.onClick.Add(new EventDelegate(onClipOnButtonNextLanguage));

		// The first known language is the default; if the saved name is not in the list, the index
		// stays 0.
		string savedLanguage = PlayerPrefs.GetString("savedLanguage", Localization.knownLanguages[0]);
		for(int i = 0; i < Localization.knownLanguages.Length; ++i)
		{
			Debug.Log(i + ": " + Localization.knownLanguages[i]);
			if(savedLanguage == Localization.knownLanguages[i])
			{
				currentLanguageID = i;
			}
		}

		GameObject parent = transform.parent.gameObject;

		if(gameObject.transform.parent.name == "SettingsScreen")
		{
			// When this sits under SettingsScreen, the tutorial panel is attached one level
			// higher.
			parent = gameObject.transform.parent.parent.gameObject;
		}
		
		GameObject panelTutorielPrefab = Resources.Load<GameObject>("Prefabs/NGUI/Screens/PanelTutoriels");
		tutoriels = NGUITools.AddChild(parent, panelTutorielPrefab);
		// The panel is shown only by the tutorial button, which also hides every object in
		// ParentsToHide.
		tutoriels.SetActive(false);
		
		tutorialButton.onClick.Add(new EventDelegate(onClipOnButtonTutoriel));

		showCurrentLanguage();
	}
	
	void onClipOnButtonTutoriel()
	{
		tutoriels.SetActive(true);
		
		foreach(GameObject g in ParentsToHide)
		{
			g.SetActive(false);
		}
	}

	void onClipOnButtonNextLanguage()
	{
		// Wraps around: with 3 languages, next from index 2 goes to 0, and previous from 0 goes to
		// 2.
		if(currentLanguageID < Localization.knownLanguages.Length-1)
		{
			currentLanguageID++;
		}
		else
		{
			currentLanguageID = 0;
		}
		showCurrentLanguage();
	}

	void onClipOnButtonPreviousLanguage()
	{
		if(currentLanguageID > 0)
		{
			currentLanguageID--;
		}
		else
		{
			currentLanguageID = Localization.knownLanguages.Length-1;
		}
		showCurrentLanguage();
	}

	void showCurrentLanguage()
	{
		Debug.Log(currentLanguageID);
		Debug.Log(Localization.knownLanguages[currentLanguageID]);
		string selectedLanguage = Localization.knownLanguages[currentLanguageID];
		PlayerPrefs.SetString("savedLanguage", selectedLanguage);
		Localization.language = selectedLanguage;
		// The label shows the selected language's own localised name, which is why it is read
		// after Localization.language is switched.
		languageLabel.text = Localization.Get("localisedName");
	}

	void sfxSliderValueChange( float newValue )
	{
		Debug.Log("changing SFX value to " + sfxSlider.value);
		audioManager.volumeSFX = sfxSlider.value;
		// Several slider events in one frame lead to a single save in Update.
		invalid = true;
	}
	
	void musicSliderValueChange( float newValue )
	{
		Debug.Log("changing Music value to " + musicSlider.value);
		audioManager.volumeMusic = musicSlider.value;
		invalid = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(invalid)
		{
			audioManager.saveVolumes();
			invalid = false;
		}
	}
}
