using System;

/// <summary>
/// Starts the game as Unity would: scenes registered, scene 0 loaded, then one typed command a line.
/// Options: --prefs FILE (PlayerPrefs file, default playerprefs.txt), --screen WxH (default 1024x768).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "playerprefs.txt";
		int width = 1024, height = 768;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--screen")
			{
				string[] size = args[++i].Split('x');
				width = int.Parse(size[0]);
				height = int.Parse(size[1]);
			}
		}
		GameHost.Boot(prefs, width, height);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!GameHost.Execute(line)) break;
		}
		return 0;
	}
}
