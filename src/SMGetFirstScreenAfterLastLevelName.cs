/*
 * PlayMaker action that copies the scene manager's FirstScreenAfterLastLevel name into a string
 * variable and finishes immediately. It runs only when the base class finds an initialized scene
 * manager; otherwise that check logs an error and finishes.
 */
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the name of the first screen after the last level into a variable.")]
[Title("Get First Screen After Last Level Name")]
public class SMGetFirstScreenAfterLastLevelName : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the name of the first screen after the last level.")]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstScreenAfterLastLevel;
        Finish();
    }
}
