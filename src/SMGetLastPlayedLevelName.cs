/*
 * PlayMaker action that stores the last played level id. It reads from the live level progress, or
 * from the snapshot held by Take Level Progress Snapshot when useSnapshot is set.
 */
using System;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Puts the name of the last played level into a variable.")]
[Title("Get Last Played Level Name")]
public class SMGetLastPlayedLevelName : SMFsmStateAction {
	[Tooltip("If checked, a previous level state snapshot is used for the check.")]
    public FsmBool useSnapshot;

	[RequiredField]
    [UIHint(UIHint.Variable)]
    [Tooltip("The variable, where the last played level name is stored.")]
    public FsmString storeResult;

    public override void Reset()
    {
		useSnapshot = null;
		storeResult = null;
    }
    
    public override void DoEnter()
    {
		if(useSnapshot.Value)
		{
			// With no snapshot taken, it logs an error and finishes without touching storeResult,
			// so the variable keeps its old value.
			if(SMTakeLevelProgressSnapshot.snapshot == null) {
				LogError("You must take a level progress snapshot before you can use it. Add a 'Take Level Progress Snapshot' action to your FSM.");
				Finish();
				return;
			}
			
			storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.LastLevelId;
		} else {
			storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.LastLevelId;
		}		
        Finish();
    }
}
