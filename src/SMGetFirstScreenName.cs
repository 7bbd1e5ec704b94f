/*
 * PlayMaker action that copies the scene manager's FirstScreen name into a string variable and
 * finishes immediately, once the base class has confirmed that a scene manager is initialized.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the first screen name into a variable.")]
[Title("Get First Screen Name")]
public class SMGetFirstScreenName : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the first screen name.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstScreen;
        Finish();
    }
}
