/*
 * Lazily created singleton that owns the scene manager and its level progress, and drives the game
 * flow: starting, continuing, restarting, succeeding and failing levels. Game state lives in two
 * places: the progress object attached to the scene manager, and PlayerPrefs keys for the
 * in-progress flag and the current level and group. levelStart raises the flag and levelSuccess
 * clears it, so hasGameInProgress tells whether the last started level was completed. A new game
 * resets every level of the current group to New and loads that group's first level.
 */
using UnityEngine;
using UnityEngine.Advertisements;



public class GameEnvironment
{
	/// <summary>
	/// Set on the first read of Instance and kept for the rest of the run.
	/// </summary>
	private static GameEnvironment instance;
	
	private SMSceneManager sceneManager;
	
    private GameEnvironment ()
    {
		// The configuration is loaded before the progress object is built, because the progress is
		// keyed by the configuration name read back from the manager.
		sceneManager = new SMSceneManager(SMSceneConfigurationLoader.LoadActiveConfiguration("Configurations"));
        sceneManager.LevelProgress = new SMLevelProgress(sceneManager.ConfigurationName);
    }
	
    public static GameEnvironment Instance {
        get {
            if (instance == null) {
                instance = new GameEnvironment ();
            }
            return instance;
        }
    }
	
	public SMSceneManager SceneManager{

		get{
			return sceneManager;
		}

    }
	
	
	public string getSavedLanguage()
	{
		// When no language has been saved, the result is FR.
		return PlayerPrefs.GetString("savedLanguage","FR");
	}
	
	public bool hasGameInProgress()
	{

		// The flag is 1 after levelStart and 0 after levelSuccess. A key that was never written
		// also reads as 0, so a fresh install reports no game in progress.
		return (PlayerPrefs.GetInt("gameInProgress",0) == 1);
	}
	
	/// <summary>
	/// Reads CurrentLevelId, so progress must already point at the level being started before this
	/// call.
	/// </summary>
	public void levelStart(){
		
		string currentLevelID = sceneManager.LevelProgress.CurrentLevelId;
		string currentGroupID = sceneManager.GroupOfLevel(currentLevelID);
		
		PlayerPrefs.SetInt("gameInProgress",1);
		PlayerPrefs.SetString("currentLevelID",currentLevelID);
		PlayerPrefs.SetString("currentGroupID",currentGroupID);
		
	}
	
	public void continueToNextLevel(){
		WRPVideoPlayer.GetInstance().playVideo("android_outro_light");
		
		// The video is only started here. Nothing waits for playback to end before the splash
		// screen is loaded.
		sceneManager.LoadScreen("splashScreen");
		
	}
	
	public void startNewGame(){
		
		// Lowercased so that a saved FR and a saved fr pick the same intro. An empty saved string
		// also takes the first branch.
		string language = PlayerPrefs.GetString("savedLanguage","FR").ToLower();
		
		
        if (language == string.Empty || language == "fr")
		{
			
			Debug.Log("lancement de la video FR");
			WRPVideoPlayer.GetInstance().playVideo("android_intro_vf_light");
		}else{
			WRPVideoPlayer.GetInstance().playVideo("android_intro_va_light");
		}
		
		
		Debug.Log ("Fin de la video");

		Debug.Log("level : " + sceneManager.LevelProgress.CurrentLevelId);
		
		//start from begining
		if(sceneManager.LevelProgress.CurrentLevelId == string.Empty){
			sceneManager.LevelProgress.CurrentLevelId = "M1_N1_PA";
		}
		
		
		string currentLevelID = sceneManager.LevelProgress.CurrentLevelId;
		
		Debug.Log("level : " + currentLevelID);
		
		Debug.Log("0");
		
		string currentGroupID = sceneManager.GroupOfLevel(currentLevelID);
		
		Debug.Log("1");
		
		string levelID = string.Empty;
		
		Debug.Log ("2");
		
		string[] levelsIdsOfCurrentGroup = sceneManager.LevelsInGroup(currentGroupID);

		Debug.Log("3");
		
		// Every level of the group is reset to New. levelID ends up holding the last level for
		// which IsFirstLevelInGroup is true, and stays empty if there is none.
		foreach (string levelId in levelsIdsOfCurrentGroup){
			sceneManager.LevelProgress.SetLevelStatus(levelId , SMLevelStatus.New);

			
			if(sceneManager.IsFirstLevelInGroup(levelId,currentGroupID)){
				levelID = levelId;
			}
		}

		
		Debug.Log("4");
		
		sceneManager.LevelProgress.SetGroupStatus(currentGroupID,SMGroupStatus.New);
		
		Debug.Log("5");
		
		Debug.Log("was in " + currentLevelID + " Continue : " + levelID);

		sceneManager.LoadLevel(levelID);
		
	}
	public void continueSavedGame(){
		
		string currentLevelID = sceneManager.LevelProgress.CurrentLevelId;
		
		string currentGroupID = sceneManager.GroupOfLevel(currentLevelID);
		
		// Resumes at the stored current level without resetting any level or group status.
		sceneManager.LoadLevel(currentLevelID);
		
	}

	public void restartLevel(){
		AudioManager.GetInstance().stopMusic();
		sceneManager.LoadLevel(sceneManager.LevelProgress.CurrentLevelId);
	}
	
	public void levelSuccess(){
		
		sceneManager.LoadScreen("Level_completed");
		
		
		// Cleared so that hasGameInProgress returns false after a level is completed.
		PlayerPrefs.SetInt("gameInProgress",0);
		
	}
	
	public void levelFailure(){
		
		// The ad runs with the game paused. Its callback loads the next level whatever ShowResult
		// reports, so finished, skipped and failed ads all continue the same way.
		ShowOptions showOptions = new ShowOptions();
			
		showOptions.pause = true;
		showOptions.resultCallback = delegate (ShowResult result) {
	
	
	        sceneManager.LoadNextLevel();
	    };
		
		Advertisement.Show(null, showOptions);
		
		
		
	}

	/// <summary>
	/// Resets every level of the group, then the group itself, to New. Returns the id of the last
	/// level in LevelsInGroup order, or an empty string when the group has no levels.
	/// </summary>
	public string resetGroupProgess(string groupID){
		
		string lastLevelId = string.Empty;
		
		string[] levels = sceneManager.LevelsInGroup(groupID);
		

		
		foreach (string levelId in levels) {
			
			sceneManager.LevelProgress.SetLevelStatus(levelId , SMLevelStatus.New);
			lastLevelId = levelId;
			
		}
		
		sceneManager.LevelProgress.SetGroupStatus(groupID,SMGroupStatus.New);
		
		return lastLevelId;
	}
	
	public void debugTest(){
	}
}
