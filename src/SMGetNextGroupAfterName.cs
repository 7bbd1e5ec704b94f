/*
 * PlayMaker action that finds the given group in the scene manager's Groups array and stores the
 * group after it, or null for the last group.
 */
using System;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the name of the group that follows a given group into a variable.")]
[Title("Get Next Group After Name")]
public class SMGetNextGroupAfterName : SMFsmStateAction {
	[RequiredField]
    [Tooltip("The group name.")]
    public FsmString groupName;

	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the next group name.")]
    public FsmString storeResult;

    public override void Reset()
    {
		groupName = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		string[] groups = SMInitializeSceneManager.sceneManager.Groups;
		// Example: with groups A, B, C, the name B gives index 1 and stores C. C gives index 2,
		// and 3 is not below the length 3, so null is stored.
		int index = Array.IndexOf(groups, groupName.Value);
		
		if(index != -1) {
			if(index + 1 < groups.Length) {
				storeResult.Value = groups[index+1];
			} else {
				storeResult.Value = null;
			}
		} else {
			// An unknown group name throws here, before Finish is reached.
			throw new ArgumentException("Group "+groupName.Value+" is not known in this scene configuration.");
		}
		
        Finish();
    }
}
