/*
 * Scene singleton that plays videos through the Android video binding and logs how each playback
 * ends. Start subscribes to the binding's completion, skip and minimize events and adds a skip
 * button; OnDestroy removes the same handlers.
 */
using UnityEngine;

public class WRPVideoPlayer : MonoBehaviour {

	private static WRPVideoPlayer instance = null;
	public static WRPVideoPlayer GetInstance(){
		// Found in the scene on the first call and then cached. Returns null while no
		// WRPVideoPlayer exists in the scene.
		if (instance == null) instance = FindObjectOfType(typeof(WRPVideoPlayer)) as WRPVideoPlayer;
        return instance;
	}
	
	public delegate void CallbackHandler(string str);
	
	private CallbackHandler onVideoPlaybackCompleteEvent;
	
	void Start()
	{
        WRPAndroidVideoPlayerBinding.onVideoPlaybackCompleteEvent += VideoPlayBackCompletedNormally;
        WRPAndroidVideoPlayerBinding.onVideoEndBySkipEvent += VideoPlaybackEndedBySkipButton;
        WRPAndroidVideoPlayerBinding.onVideoEndByMinimizeEvent += onVideoEndByMinimizing;
		WRPAndroidVideoPlayerBinding.instance.addSkipButton(Screen.width - 70, 10);
		
		// Kept across scene loads, so the cached instance stays valid after level and screen
		// changes.
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
        WRPAndroidVideoPlayerBinding.onVideoPlaybackCompleteEvent -= VideoPlayBackCompletedNormally;
        WRPAndroidVideoPlayerBinding.onVideoEndBySkipEvent -= VideoPlaybackEndedBySkipButton;
        WRPAndroidVideoPlayerBinding.onVideoEndByMinimizeEvent -= onVideoEndByMinimizing;
	}
	

    /// <summary>
    /// Starts playback and returns without waiting. Playback endings only reach the log handlers
    /// below.
    /// </summary>
    public void playVideo( string videoID )
    {
      	WRPAndroidVideoPlayerBinding.instance.PlayVideo( videoID);
    }

   void VideoPlayBackCompletedNormally()
   {
       Debug.Log("Video playback complete");
   }


   void VideoPlaybackEndedBySkipButton()
   {
       Debug.Log("Video playback ended by Skip Button");
   }

   void onVideoEndByMinimizing()
   {
       Debug.Log("Video playback ended by minimizing");
   }

   

}
