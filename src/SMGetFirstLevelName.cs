/*
 * PlayMaker action that copies the scene manager's FirstLevel name into a string variable and
 * finishes immediately. The base class ends it early with an error if no scene manager exists.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the first level name into a variable.")]
[Title("Get First Level Name")]
public class SMGetFirstLevelName : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the first level name.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstLevel;
        Finish();
    }
}
