/*
 * PlayMaker action that copies the scene manager's FirstGroup name into a string variable and
 * finishes immediately, once the base class has confirmed that a scene manager is initialized.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the first group name into a variable.")]
[Title("Get First Group Name")]
public class SMGetFirstGroupName : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the first group name.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstGroup;
        Finish();
    }
}
