/*
 * PlayMaker action that finds the given level inside the given group's level list and stores the
 * level that follows it, or null when it is the group's last level.
 */
using System;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the name of the level following the level in the given group name into a variable.")]
[Title("Get Next Level After In Group Name")]
public class SMGetNextLevelInGroupAfterName : SMFsmStateAction {
	[RequiredField]
    [Tooltip("The group name.")]
    public FsmString groupName;
	
	[RequiredField]
    [Tooltip("The level name.")]
    public FsmString levelName;

	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the name of the next level in the given group.")]
    public FsmString storeResult;

    public override void Reset()
    {
		levelName = null;
		groupName = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		string[] levels = SMInitializeSceneManager.sceneManager.LevelsInGroup(groupName.Value);
		// Example: with group levels L1, L2, the name L1 yields L2. With L2, index 1 plus 1 equals
		// the length 2, so null is stored.
		int index = Array.IndexOf(levels, levelName.Value);
		
		if(index != -1) {
			if(index + 1 < levels.Length) {
				storeResult.Value = levels[index+1];
			} else {
				storeResult.Value = null;
			}
		} else {
			// A level missing from the group throws here, before Finish is reached.
			throw new ArgumentException("Level " + levelName.Value + " is not in group "+groupName.Value);
		}
		
        Finish();
    }
}
