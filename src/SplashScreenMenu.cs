/*
 * Sets up the title screen: it loads the localisation table and chooses a language, initialises
 * Unity Ads when the platform supports them, and wires three buttons to handlers. The handlers
 * load the NewGame, Settings or Univers screen, and NewGame loads only after an ad.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class SplashScreenMenu : MonoBehaviour {

	public UIButton boutonJouer;
	public UIButton boutonReglages;
    public UIButton boutonUnivers;
    public UILabel GameTitle;
    public TextAsset localisationTable;


	void Start () {
		initLanguages();

        if(Advertisement.isSupported){
             Advertisement.allowPrecache = true;
             Advertisement.Initialize ("UNITY_ADS_GAME_ID", false);
        }
      


		boutonJouer.onClick.Add (new EventDelegate(() => 
			{
				onClipOnButtonJouer();
			}));
		
        
        boutonReglages.onClick.Add (new EventDelegate(() => 
		    {
			    onClipOnButtonReglages();
		    }));

        
        boutonUnivers.onClick.Add (new EventDelegate(() => 
		    {
			    onClipOnButtonUnivers();
		    }));

	}

    void initLanguages() {
		
		if( localisationTable!=null ) 
			Localization.Load(localisationTable);
		
		string defaultLanguage;
		
		// The literal "null" is the fallback that means no language has been saved yet. Only in
		// that case is a language chosen from the system language and saved for later launches.
		if(PlayerPrefs.GetString("savedLanguage","null") == "null"){
	
			// The index is 0 for French, 2 for German and 1 for anything else, so knownLanguages
			// must have at least three entries.
			int index = 1;

			if( Application.systemLanguage == SystemLanguage.French)
				index = 0;
			else if( Application.systemLanguage == SystemLanguage.German)
				index = 2;

			PlayerPrefs.SetString("savedLanguage",Localization.knownLanguages[index]);
			defaultLanguage = PlayerPrefs.GetString("savedLanguage","EN");
		}
		else{
			defaultLanguage = PlayerPrefs.GetString("savedLanguage","EN");
		}
		
		Localization.language = defaultLanguage;
		
		Debug.Log("LANGUAGE:"+Localization.language);
	}

	void onClipOnButtonJouer (){

        ShowOptions options = new ShowOptions();
        options.pause = true;
        // The scene loads from the ad's result callback whatever the result is, so NewGame opens
        // only once the ad reports back.
        options.resultCallback = result => {
                GameEnvironment.Instance.SceneManager.LoadScreen("NewGame");
        };
 
        Advertisement.Show (null,options);
	}

	void onClipOnButtonReglages (){
		GameEnvironment.Instance.SceneManager.LoadScreen("Settings");
	}

    void onClipOnButtonUnivers (){
		GameEnvironment.Instance.SceneManager.LoadScreen("Univers");
	}
}
