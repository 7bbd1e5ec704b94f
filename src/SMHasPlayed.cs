/*
 * PlayMaker action that writes whether the player has played at all into a bool variable. It takes
 * HasPlayed from the live level progress, or from a previously taken snapshot when useSnapshot is
 * checked.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Checks if the player has played at all and puts the result into a variable.")]
[Title("Has Played")]
public class SMHasPlayed : SMFsmStateAction {
	[Tooltip("If checked, a previous level state snapshot is used for the check.")]
    public FsmBool useSnapshot;

	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("The result of the check.")]
    public FsmBool storeResult;
    
    public override void Reset()
    {
		useSnapshot = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		if(useSnapshot.Value)
		{
			// Without a snapshot, it logs an error and finishes, leaving storeResult as it was.
			if(SMTakeLevelProgressSnapshot.snapshot == null) {
				LogError("You must take a level progress snapshot before you can use it. Add a 'Take Level Progress Snapshot' action to your FSM.");
				Finish();
				return;
			}
		
			storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.HasPlayed;
		} else {
			storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.HasPlayed;
		}
		
		Finish();
    }
}
