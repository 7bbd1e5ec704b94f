using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Takes a snapshot of the current level progress, which other actions can check with 'use snapshot'.")]
[Title("Take Level Progress Snapshot")]
public class SMTakeLevelProgressSnapshot : SMFsmStateAction {

	/// <summary>
	/// The progress as it was when this action last ran; null until then. Later level changes do not
	/// alter it.
	/// </summary>
	public static SMLevelProgress snapshot;

    public override void Reset()
    {
    }

    public override void DoEnter()
    {
		// A detached copy, so levels entered afterwards show only in the live progress.
		snapshot = SMInitializeSceneManager.sceneManager.LevelProgress.Copy();
        Finish();
    }
}
