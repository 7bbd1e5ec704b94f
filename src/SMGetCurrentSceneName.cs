/*
 * PlayMaker action that writes Unity's currently loaded scene name into a string variable. It
 * reads Application.loadedLevelName rather than the scene manager, yet the base class still
 * requires an initialized manager.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the current scene name into a variable.")]
[Title("Get Current Scene Name")]
public class SMGetCurrentSceneName : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the current scene name.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = Application.loadedLevelName;
        Finish();
    }
}
