/*
 * PlayMaker action that copies the scene manager's TransitionPrefab value, the default transition
 * path, into a string variable and finishes immediately. Nothing runs unless the base class finds
 * an initialized scene manager.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Gets the default transition that is currently set for Scene Manager")]
[Title("Get Default Transition")]
public class SMGetDefaultTransition : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the path to the default transition.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.TransitionPrefab;
        Finish();
    }
}
