// Stand-in for the Screen Manager (asset store scene workflow library): the scene configuration and its loader.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public enum SMWorkflowActionType { LoadNextLevel, LoadScreen }

/// <summary>The screens, the groups with their levels in order, and the workflow settings of one configuration.</summary>
public class SMSceneConfiguration
{
	public string Name = "";
	public string[] Screens = new string[0];
	public string[] Groups = new string[0];
	public readonly Dictionary<string, string[]> LevelsOfGroup = new Dictionary<string, string[]>();
	public string FirstScreen;
	public string FirstLevel;
	public string FirstGroup;
	public string FirstScreenAfterGroup;
	public string FirstScreenAfterLastLevel;
	public SMWorkflowActionType ActionAfterGroup = SMWorkflowActionType.LoadNextLevel;
	public string TransitionPrefab;

	/// <summary>
	/// Reads the JSON form: { "name", "screens": [..], "groups": [{ "id", "levels": [..] }, ..],
	/// "firstScreen", "firstLevel", "firstGroup", "firstScreenAfterGroup", "firstScreenAfterLastLevel",
	/// "actionAfterGroup": "LoadNextLevel"|"LoadScreen", "transitionPrefab" }.
	/// </summary>
	public static SMSceneConfiguration FromJson(string json, string defaultName)
	{
		SMSceneConfiguration config = new SMSceneConfiguration();
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			JsonElement root = document.RootElement;
			config.Name = Text(root, "name") ?? defaultName;
			config.Screens = Strings(root, "screens");
			List<string> groups = new List<string>();
			JsonElement groupArray;
			if (root.TryGetProperty("groups", out groupArray))
			{
				foreach (JsonElement group in groupArray.EnumerateArray())
				{
					string id = Text(group, "id");
					groups.Add(id);
					config.LevelsOfGroup[id] = Strings(group, "levels");
				}
			}
			config.Groups = groups.ToArray();
			config.FirstScreen = Text(root, "firstScreen");
			config.FirstLevel = Text(root, "firstLevel");
			config.FirstGroup = Text(root, "firstGroup");
			config.FirstScreenAfterGroup = Text(root, "firstScreenAfterGroup");
			config.FirstScreenAfterLastLevel = Text(root, "firstScreenAfterLastLevel");
			string action = Text(root, "actionAfterGroup");
			if (action != null) config.ActionAfterGroup = (SMWorkflowActionType)Enum.Parse(typeof(SMWorkflowActionType), action);
			config.TransitionPrefab = Text(root, "transitionPrefab");
		}
		return config;
	}

	private static string Text(JsonElement element, string property)
	{
		JsonElement value;
		if (!element.TryGetProperty(property, out value) || value.ValueKind != JsonValueKind.String) return null;
		return value.GetString();
	}

	private static string[] Strings(JsonElement element, string property)
	{
		List<string> list = new List<string>();
		JsonElement array;
		if (element.TryGetProperty(property, out array))
			foreach (JsonElement item in array.EnumerateArray()) list.Add(item.GetString());
		return list.ToArray();
	}
}

public static class SMSceneConfigurationLoader
{
	/// <summary>Name of the active configuration inside the folder (its TextAsset is Resources/FOLDER/NAME).</summary>
	public static string ActiveConfigurationName = "Game";

	/// <summary>Reads the JSON TextAsset Resources/FOLDER/ActiveConfigurationName.</summary>
	public static SMSceneConfiguration LoadActiveConfiguration(string folder)
	{
		string path = folder + "/" + ActiveConfigurationName;
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			throw new InvalidOperationException("No active scene configuration: Resources/" + path + " is missing.");
		return SMSceneConfiguration.FromJson(asset.text, ActiveConfigurationName);
	}
}
