/*
 * PlayMaker action that copies the scene manager's FirstScreenAfterGroup name into a string
 * variable and finishes immediately. It runs only when the base class finds an initialized scene
 * manager; otherwise that check logs an error and finishes.
 */
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the name of the screen to be loaded after a group is finished into a variable.")]
[Title("Get First Screen After Group Name")]
public class SMGetFirstScreenAfterGroupName : SMFsmStateAction {
	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the name of the first screen after a group.")]
    public FsmString storeResult;
    
    public override void Reset()
    {
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstScreenAfterGroup;
        Finish();
    }
}
