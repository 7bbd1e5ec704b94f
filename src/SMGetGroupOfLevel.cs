/*
 * PlayMaker action that asks the scene manager which group contains the given level name and
 * writes the answer into a string variable. Whatever GroupOfLevel returns for an unknown level is
 * stored unchanged.
 */
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Puts the group that the given level belongs to in a variable.")]
[Title("Get Group Of Level")]
public class SMGetGroupOfLevel : SMFsmStateAction {
	[RequiredField]
    [Tooltip("Name of the level that should be checked.")]
    public FsmString levelName;

	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("The group that the given level is in.")]
    public FsmString storeResult;

    public override void Reset()
    {
		levelName = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.GroupOfLevel(levelName.Value);
        Finish();
    }
}
