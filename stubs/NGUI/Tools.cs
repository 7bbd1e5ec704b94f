// Stand-in for NGUI (asset store UI library): NGUITools, Localization and BetterList. Only the members the game's scripts call.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of prefab under parent, at its origin, unrotated, unit scale, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Destroys at the end of the frame; a GameObject leaves its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>The first camera whose culling mask holds the layer, else any active camera, else null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera[] cams = (Camera[])Object.FindObjectsOfType(typeof(Camera));
		foreach (Camera c in cams) if ((c.cullingMask & mask) != 0) return c;
		foreach (Camera c in cams) if (c.enabled && c.gameObject.activeInHierarchy) return c;
		return null;
	}

	/// <summary>Widgets here keep no panel of their own to look up again: nothing to do.</summary>
	public static void MarkParentAsChanged(GameObject go) { }
}

/// <summary>
/// Localized strings from a CSV text (header KEY,FR,EN,DE; one key a line). Loads Resources/Localization by itself
/// when nothing was loaded. Changing the language sends OnLocalize to every object.
/// </summary>
public static class Localization
{
	static Dictionary<string, string[]> mDict = new Dictionary<string, string[]>();
	static string[] mLanguages;
	static string mLanguage;

	public static string[] knownLanguages { get { EnsureLoaded(); return mLanguages ?? new string[0]; } }

	public static string language
	{
		get { EnsureLoaded(); if (mLanguage == null && mLanguages != null && mLanguages.Length > 0) mLanguage = mLanguages[0]; return mLanguage; }
		set
		{
			EnsureLoaded();
			if (value == null || mLanguages == null || System.Array.IndexOf(mLanguages, value) < 0) return;
			string previous = mLanguage;
			mLanguage = value;
			if (previous != null && previous != value) LocalizeAll();
		}
	}

	/// <summary>Sends OnLocalize to every object of the scene.</summary>
	internal static void LocalizeAll()
	{
		foreach (Transform t in (Transform[])Object.FindObjectsOfType(typeof(Transform)))
			if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	static void EnsureLoaded()
	{
		if (mLanguages != null) return;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null) Load(asset);
	}

	public static void Load(TextAsset asset)
	{
		if (asset == null) return;
		mDict = new Dictionary<string, string[]>();
		string[] header = null;
		foreach (List<string> row in ParseCsv(asset.text))
		{
			if (row.Count == 0 || (row.Count == 1 && row[0].Trim().Length == 0)) continue;
			if (header == null) { header = row.ToArray(); continue; }
			mDict[row[0].Trim()] = row.ToArray();
		}
		if (header == null) return;
		mLanguages = new string[header.Length - 1];
		for (int i = 1; i < header.Length; i++) mLanguages[i - 1] = header[i].Trim();
		if (mLanguage != null && System.Array.IndexOf(mLanguages, mLanguage) < 0) mLanguage = null;
	}

	/// <summary>The value of key in the current language, else the key itself.</summary>
	public static string Get(string key)
	{
		string[] row;
		int col = System.Array.IndexOf(knownLanguages, language) + 1;
		if (key != null && col > 0 && mDict.TryGetValue(key, out row) && col < row.Length && row[col].Length > 0) return row[col];
		return key;
	}

	/// <summary>CSV rows: fields split on commas; quoted fields may hold commas, line breaks and doubled quotes.</summary>
	internal static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString()); field.Length = 0;
				rows.Add(row); row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}

/// <summary>A growable list with a public size, as the UI code uses it.</summary>
public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size;

	public T this[int i] { get { return buffer[i]; } }

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = item;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}
}
