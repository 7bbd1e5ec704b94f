/*
 * PlayMaker action that reads the status of the named group and writes its text form into a string
 * variable. The status comes from the live level progress, or from the stored snapshot when
 * useSnapshot is checked.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Checks the status of a level group and puts the result into a variable.")]
[Title("Has Played Group")]
public class SMHasPlayedGroup : SMFsmStateAction {
	[Tooltip("If checked, a previous level state snapshot is used for the check.")]
    public FsmBool useSnapshot;

	[RequiredField]
    [Tooltip("Name of the group that should be checked.")]
    public FsmString groupName;
	
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("The result of the check. Values are: New, Open, Visited, Done.")]
    public FsmString storeResult;
    
    public override void Reset()
    {
		useSnapshot = null;
        groupName = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		if(useSnapshot.Value)
		{
			// A missing snapshot logs an error and finishes early, leaving storeResult unchanged.
			if(SMTakeLevelProgressSnapshot.snapshot == null) {
				LogError("You must take a level progress snapshot before you can use it. Add a 'Take Level Progress Snapshot' action to your FSM.");
				Finish();
				return;
			}
	
			// ToString turns the status into text; the tooltip lists the values New, Open, Visited
			// and Done.
			storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.GetGroupStatus(groupName.Value).ToString();
		} else {
			storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.GetGroupStatus(groupName.Value).ToString();
		}
		
		Finish();
    }
}
