// Stand-in for the WRP Android video player plug-in (a device plug-in, not rebuilt): prints the video and reports it played.
using System;

/// <summary>No device here: PlayVideo prints "[video] ID" and the video counts as played to its end at once.</summary>
public class WRPAndroidVideoPlayerBinding
{
	public static readonly WRPAndroidVideoPlayerBinding instance = new WRPAndroidVideoPlayerBinding();

	public static event Action onVideoPlaybackCompleteEvent;
	public static event Action onVideoEndBySkipEvent;
	public static event Action onVideoEndByMinimizeEvent;

	/// <summary>The skip button is drawn over the video on a device: nothing to draw here.</summary>
	public void addSkipButton(float x, float y) { }

	public void PlayVideo(string videoID)
	{
		Console.WriteLine("[video] " + videoID);
		if (onVideoPlaybackCompleteEvent != null) onVideoPlaybackCompleteEvent();
	}
}
