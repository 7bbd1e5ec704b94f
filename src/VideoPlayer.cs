/*
 * Debug screen for full-screen video playback. A text field holds a URL that can be edited by
 * hand, stepped through a list of file names on a fixed server, or played. playVideoPath maps a
 * format choice to a URL and plays it.
 */
using UnityEngine;

public class VideoPlayer : MonoBehaviour {
	
	public string[] urls;
	private int currentUrl;
	
	public enum VideoPaths {
		fromURL,
		M4V_H264_MP3,
		OGG_H264_MP3,
		OGG_Theora_flac,
		OGG_Theora_vorbis,
		TS_H264_MP3,
		OGG_XiphTheora_Vorbis
		
	}
	
	
	
	public string url = "http://media-host.example/Video/MP4_SHD.mp4";
	
	private string serverPath = "http://www.media-host.example/Video/";
	
	
	
	void Start(){
		Debug.Log("Unity Android");
	}
	
	/// <summary>
	/// Sets url for the chosen format before playing. fromURL has no case, so the current url is
	/// played as it stands.
	/// </summary>
	private void playVideoPath(VideoPaths path){
		switch(path){
			case VideoPaths.M4V_H264_MP3:
				url = "http://media-host.example/Video/M4V_H264_MP3.m4v";
				break;
			case VideoPaths.OGG_H264_MP3:
				url = "http://media-host.example/Video/M4V_H264_MP3.m4v";
				break;
			case VideoPaths.OGG_Theora_flac:
				url = "http://media-host.example/Video/OGG_Theora_flac.ogg";
				break;
			case VideoPaths.OGG_Theora_vorbis:
				url = "http://media-host.example/Video/OGG_Theora_vorbis.ogg";
				break;
			case VideoPaths.TS_H264_MP3:
				url = "http://media-host.example/Video/TS_H264_MP3.ts";
				break;
			case VideoPaths.OGG_XiphTheora_Vorbis:
				url = "http://media-host.example/Video/OGG_XiphTheora_Vorbis.ogg";
				break;
		}
		
		playVideoURL(url);
	}
	
	private void playVideoURL(string url){
		
		Debug.Log("Handheld.PlayFullScreenMovie : " + url);
		// Any input cancels playback, and the video fills the screen while keeping its aspect
		// ratio.
		Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
		
		
	}
	
	public void OnGUI(){
		drawStreamSelection();
	}
	
	private void drawStreamSelection(){
		// A 600 by 400 area centered on screen: its corner sits 300 left of and 200 above the
		// screen center.
		GUILayout.BeginArea(new Rect((Screen.width/2)-300,(Screen.height/2)-200,600,400));
		
		GUILayoutOption height = GUILayout.Height(50);
		
		// TextField returns the edited text, so typing updates url on every GUI pass.
		url = GUILayout.TextField(url,height);
		
		if (GUILayout.Button("next video", height)) {
					
			// Cycles through urls and wraps from the last back to 0; with no urls the url stays.
			if(currentUrl < urls.Length - 1){
				currentUrl++;
			}else{
				currentUrl = 0;
			}
			
			if(urls.Length > 0){
				url = serverPath + urls[currentUrl];
			}
			
		}
		
		if (GUILayout.Button("load", height)) {
					
			
			playVideoURL(url);
			
		}
		
		
		GUILayout.EndArea();
	}
}
