// Stand-in for the Screen Manager (asset store scene workflow library): the player's progress through the levels.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public enum SMLevelStatus { New, Open, Visited, Done }

public enum SMGroupStatus { New, Open, Visited, Done }

/// <summary>Current and last level, HasPlayed, level and group statuses, kept in PlayerPrefs ("SM.CONFIGURATION."); Copy saves nothing.</summary>
public class SMLevelProgress
{
	private readonly string prefix;
	private readonly bool persistent;
	private string currentLevelId = "";
	private string lastLevelId = "";
	private bool hasPlayed;
	private readonly Dictionary<string, SMLevelStatus> levels = new Dictionary<string, SMLevelStatus>();
	private readonly Dictionary<string, SMGroupStatus> groups = new Dictionary<string, SMGroupStatus>();

	public SMLevelProgress(string configurationName)
	{
		prefix = "SM." + configurationName + ".";
		persistent = true;
		currentLevelId = PlayerPrefs.GetString(prefix + "CurrentLevel", "");
		lastLevelId = PlayerPrefs.GetString(prefix + "LastLevel", "");
		hasPlayed = PlayerPrefs.GetInt(prefix + "HasPlayed", 0) == 1;
		foreach (KeyValuePair<string, string> pair in Parse(PlayerPrefs.GetString(prefix + "Levels", "")))
			levels[pair.Key] = (SMLevelStatus)System.Enum.Parse(typeof(SMLevelStatus), pair.Value);
		foreach (KeyValuePair<string, string> pair in Parse(PlayerPrefs.GetString(prefix + "Groups", "")))
			groups[pair.Key] = (SMGroupStatus)System.Enum.Parse(typeof(SMGroupStatus), pair.Value);
	}

	private SMLevelProgress(SMLevelProgress source)
	{
		prefix = source.prefix;
		persistent = false;
		currentLevelId = source.currentLevelId;
		lastLevelId = source.lastLevelId;
		hasPlayed = source.hasPlayed;
		levels = new Dictionary<string, SMLevelStatus>(source.levels);
		groups = new Dictionary<string, SMGroupStatus>(source.groups);
	}

	/// <summary>A detached copy of the progress as it is now.</summary>
	public SMLevelProgress Copy()
	{
		return new SMLevelProgress(this);
	}

	public string CurrentLevelId
	{
		get { return currentLevelId; }
		set { currentLevelId = value ?? ""; Save(); }
	}

	public string LastLevelId
	{
		get { return lastLevelId; }
		set { lastLevelId = value ?? ""; Save(); }
	}

	public bool HasPlayed
	{
		get { return hasPlayed; }
		set { hasPlayed = value; Save(); }
	}

	public SMLevelStatus GetLevelStatus(string levelId)
	{
		SMLevelStatus status;
		return levelId != null && levels.TryGetValue(levelId, out status) ? status : SMLevelStatus.New;
	}

	public void SetLevelStatus(string levelId, SMLevelStatus status)
	{
		levels[levelId] = status;
		Save();
	}

	public SMGroupStatus GetGroupStatus(string groupId)
	{
		SMGroupStatus status;
		return groupId != null && groups.TryGetValue(groupId, out status) ? status : SMGroupStatus.New;
	}

	public void SetGroupStatus(string groupId, SMGroupStatus status)
	{
		groups[groupId] = status;
		Save();
	}

	private void Save()
	{
		if (!persistent) return;
		PlayerPrefs.SetString(prefix + "CurrentLevel", currentLevelId);
		PlayerPrefs.SetString(prefix + "LastLevel", lastLevelId);
		PlayerPrefs.SetInt(prefix + "HasPlayed", hasPlayed ? 1 : 0);
		PlayerPrefs.SetString(prefix + "Levels", Join(levels));
		PlayerPrefs.SetString(prefix + "Groups", Join(groups));
		PlayerPrefs.Save();
	}

	// "id=Status;id=Status"
	private static string Join<T>(Dictionary<string, T> statuses)
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, T> pair in statuses)
		{
			if (text.Length > 0) text.Append(';');
			text.Append(pair.Key).Append('=').Append(pair.Value);
		}
		return text.ToString();
	}

	private static IEnumerable<KeyValuePair<string, string>> Parse(string text)
	{
		foreach (string entry in text.Split(';'))
		{
			int equals = entry.LastIndexOf('=');
			if (equals > 0) yield return new KeyValuePair<string, string>(entry.Substring(0, equals), entry.Substring(equals + 1));
		}
	}
}
