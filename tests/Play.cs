using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays typed commands through the host, as a user would, and gives back what it printed.
/// Each session boots afresh with its own PlayerPrefs file.
/// </summary>
public sealed class Play
{
	public readonly string PrefsFile;

	public Play(string prefsFile = null, int width = 1024, int height = 768)
	{
		PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		Capture(() => GameHost.Boot(PrefsFile, width, height));
	}

	/// <summary>Output of the boot and of every command so far.</summary>
	public string Log = string.Empty;

	/// <summary>Runs the commands, one a line, and returns what they printed; an error printed fails the test.</summary>
	public string Do(params string[] commands)
	{
		string output = Run(commands);
		Assert.False(Regex.IsMatch(output, "(?m)^Error:"), output);
		return output;
	}

	/// <summary>As Do, for commands that are expected to print an error.</summary>
	public string DoExpectingError(params string[] commands)
	{
		string output = Run(commands);
		Assert.Matches("(?m)^Error:", output);
		return output;
	}

	private string Run(string[] commands)
	{
		return Capture(() =>
		{
			foreach (string command in commands) GameHost.Execute(command);
		});
	}

	/// <summary>A new launch on the same saved prefs.</summary>
	public Play Relaunch(int width = 1024, int height = 768)
	{
		return new Play(PrefsFile, width, height);
	}

	private string Capture(Action action)
	{
		TextWriter previous = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try { action(); }
		finally { Console.SetOut(previous); }
		Log += writer.ToString();
		return writer.ToString();
	}
}

public static class Plays
{
	/// <summary>A new game, into the first level and through the intro's two lines.</summary>
	public static Play InLevel()
	{
		Play play = new Play();
		play.Do("click boutonJouer", "click boutonNouvellePartie", "wait 3", "click continueButton", "click continueButton");
		return play;
	}

	/// <summary>The kitchen opened and Angelo walked into it.</summary>
	public static void WalkIntoTheKitchen(Play play)
	{
		PixelCrushers.DialogueSystem.DialogueLua.SetLocationField("Cuisine", "TurnOff", false);
		play.Do("click porteCuisine", "wait 3");
	}

	/// <summary>The component of that type on the active object of that name.</summary>
	public static T Get<T>(string name) where T : UnityEngine.Component
	{
		return GameHost.Find(name).GetComponent<T>();
	}
}
