/*
 * PlayMaker action that copies the scene manager's action-after-group setting into a string
 * variable as text and finishes immediately. The inherited OnEnter logs an error and finishes
 * instead if no scene manager is initialized.
 */
using System;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the action to be performed after a group is finished into a variable.")]
[Title("Get Action After Group")]
public class SMGetActionAfterGroup : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the action. Values are: LoadNextLevel, LoadScreen.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.ActionAfterGroup.ToString();
        Finish();
    }
}
