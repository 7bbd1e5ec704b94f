// Stand-in for the Screen Manager (asset store scene workflow library): the transitions that load a scene.
using System.Collections;
using UnityEngine;

/// <summary>On the transition prefab's instance (kept across the load): runs DoLoadLevel, then destroys itself.</summary>
public class SMTransition : MonoBehaviour
{
	/// <summary>The screen or level to load, set by the scene manager.</summary>
	public string screenId;

	protected virtual IEnumerator Start()
	{
		yield return StartCoroutine(DoLoadLevel());
		Destroy(gameObject);
	}

	/// <summary>Loads the scene and waits until it is there.</summary>
	protected virtual IEnumerator DoLoadLevel()
	{
		yield return LoadLevel();
	}

	/// <summary>Starts loading screenId asynchronously; gives the AsyncOperation.</summary>
	protected object LoadLevel()
	{
		return Application.LoadLevelAsync(screenId);
	}
}

/// <summary>The fading transition; nothing is drawn here, so it loads as its base does.</summary>
public class SMFadeTransition : SMTransition
{
}
