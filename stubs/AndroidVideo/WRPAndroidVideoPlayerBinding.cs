// Stand-in for the WRP Android video player plug-in (a device plug-in, not rebuilt): prints the video and reports it played.
using System;

/// <summary>
/// No device here: PlayVideo prints "[video] ID" and the video counts as played to its end at once.
/// </summary>
public class WRPAndroidVideoPlayerBinding
{
	public static readonly WRPAndroidVideoPlayerBinding instance = new WRPAndroidVideoPlayerBinding();

	public static event Action onVideoPlaybackCompleteEvent;
	public static event Action onVideoEndBySkipEvent;
	public static event Action onVideoEndByMinimizeEvent;

	private float skipButtonX, skipButtonY;

	/// <summary>Where the skip button would be drawn over the video.</summary>
	public void addSkipButton(float x, float y)
	{
		skipButtonX = x;
		skipButtonY = y;
	}

	public void PlayVideo(string videoID)
	{
		Console.WriteLine("[video] " + videoID);
		Action complete = onVideoPlaybackCompleteEvent;
		if (complete != null) complete();
	}
}
