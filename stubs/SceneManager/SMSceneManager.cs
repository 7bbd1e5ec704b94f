// Stand-in for the Screen Manager (asset store scene workflow library): answers about the configuration, and scene loading.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Answers about a configuration; loads its screens and levels (through TransitionPrefab when set), recording levels in LevelProgress.</summary>
public class SMSceneManager
{
	private readonly SMSceneConfiguration configuration;

	public SMLevelProgress LevelProgress { get; set; }
	public string TransitionPrefab { get; set; }

	public SMSceneManager(SMSceneConfiguration configuration)
	{
		if (configuration == null) throw new ArgumentNullException("configuration");
		this.configuration = configuration;
		TransitionPrefab = configuration.TransitionPrefab;
	}

	public string ConfigurationName { get { return configuration.Name; } }
	public string FirstScreen { get { return configuration.FirstScreen; } }
	public string FirstLevel { get { return configuration.FirstLevel; } }
	public string FirstGroup { get { return configuration.FirstGroup; } }
	public string FirstScreenAfterGroup { get { return configuration.FirstScreenAfterGroup; } }
	public string FirstScreenAfterLastLevel { get { return configuration.FirstScreenAfterLastLevel; } }
	public SMWorkflowActionType ActionAfterGroup { get { return configuration.ActionAfterGroup; } }
	public string[] Groups { get { return (string[])configuration.Groups.Clone(); } }

	/// <summary>The group's levels in order; empty for an unknown group.</summary>
	public string[] LevelsInGroup(string groupId)
	{
		string[] levels;
		if (groupId != null && configuration.LevelsOfGroup.TryGetValue(groupId, out levels)) return (string[])levels.Clone();
		return new string[0];
	}

	/// <summary>The group holding the level; null for an unknown level.</summary>
	public string GroupOfLevel(string levelId)
	{
		foreach (string group in configuration.Groups)
			if (Array.IndexOf(configuration.LevelsOfGroup[group], levelId) != -1) return group;
		return null;
	}

	public bool IsFirstLevelInGroup(string levelId, string groupId)
	{
		string[] levels = LevelsInGroup(groupId);
		return levels.Length > 0 && levels[0] == levelId;
	}

	/// <summary>The level after this one in the whole configuration (crossing groups); null after the last or for an unknown level.</summary>
	public string GetNextLevelAfter(string levelId)
	{
		List<string> levels = new List<string>();
		foreach (string group in configuration.Groups) levels.AddRange(configuration.LevelsOfGroup[group]);
		int index = levels.IndexOf(levelId);
		return index != -1 && index + 1 < levels.Count ? levels[index + 1] : null;
	}

	public void LoadScreen(string screenId)
	{
		if (Array.IndexOf(configuration.Screens, screenId) == -1)
			throw new ArgumentException("Screen " + screenId + " is not known in this scene configuration.");
		Load(screenId);
	}

	/// <summary>Enters a level: it becomes the current one (the previous one the last), it and its group are visited.</summary>
	public void LoadLevel(string levelId)
	{
		string groupId = GroupOfLevel(levelId);
		if (groupId == null)
			throw new ArgumentException("Level " + levelId + " is not known in this scene configuration.");
		if (LevelProgress != null)
		{
			string previous = LevelProgress.CurrentLevelId;
			if (!string.IsNullOrEmpty(previous) && previous != levelId) LevelProgress.LastLevelId = previous;
			LevelProgress.CurrentLevelId = levelId;
			LevelProgress.HasPlayed = true;
			if (LevelProgress.GetLevelStatus(levelId) != SMLevelStatus.Done) LevelProgress.SetLevelStatus(levelId, SMLevelStatus.Visited);
			if (LevelProgress.GetGroupStatus(groupId) != SMGroupStatus.Done) LevelProgress.SetGroupStatus(groupId, SMGroupStatus.Visited);
		}
		Load(levelId);
	}

	/// <summary>Marks the current level done and loads the next one, or what comes after its group or after the last level.</summary>
	public void LoadNextLevel()
	{
		string current = LevelProgress == null ? "" : LevelProgress.CurrentLevelId;
		string groupId = GroupOfLevel(current);
		if (groupId == null)
		{
			LoadLevel(FirstLevel);
			return;
		}
		LevelProgress.SetLevelStatus(current, SMLevelStatus.Done);
		string[] levels = LevelsInGroup(groupId);
		int index = Array.IndexOf(levels, current);
		if (index + 1 < levels.Length)
		{
			OpenLevel(levels[index + 1]);
			LoadLevel(levels[index + 1]);
			return;
		}

		LevelProgress.SetGroupStatus(groupId, SMGroupStatus.Done);
		int groupIndex = Array.IndexOf(configuration.Groups, groupId);
		if (groupIndex + 1 >= configuration.Groups.Length)
		{
			LoadScreen(FirstScreenAfterLastLevel);
			return;
		}
		string nextGroup = configuration.Groups[groupIndex + 1];
		string[] nextLevels = LevelsInGroup(nextGroup);
		if (LevelProgress.GetGroupStatus(nextGroup) == SMGroupStatus.New) LevelProgress.SetGroupStatus(nextGroup, SMGroupStatus.Open);
		if (nextLevels.Length > 0) OpenLevel(nextLevels[0]);
		if (ActionAfterGroup == SMWorkflowActionType.LoadScreen || nextLevels.Length == 0)
			LoadScreen(FirstScreenAfterGroup);
		else
			LoadLevel(nextLevels[0]);
	}

	private void OpenLevel(string levelId)
	{
		if (LevelProgress.GetLevelStatus(levelId) == SMLevelStatus.New) LevelProgress.SetLevelStatus(levelId, SMLevelStatus.Open);
	}

	private void Load(string sceneName)
	{
		if (!string.IsNullOrEmpty(TransitionPrefab))
		{
			GameObject prefab = Resources.Load(TransitionPrefab) as GameObject;
			if (prefab != null)
			{
				GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab);
				UnityEngine.Object.DontDestroyOnLoad(instance);
				SMTransition transition = instance.GetComponent<SMTransition>();
				if (transition == null) transition = instance.AddComponent<SMFadeTransition>();
				transition.screenId = sceneName;
				return;
			}
			Debug.LogWarning("Transition prefab " + TransitionPrefab + " not found: loading " + sceneName + " directly.");
		}
		Application.LoadLevel(sceneName);
	}
}
