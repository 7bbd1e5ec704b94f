/*
 * PlayMaker action that passes the given level name to the scene manager's GetNextLevelAfter and
 * stores the result in a string variable. Unlike the in-group variant, no group is supplied and no
 * index lookup happens here.
 */
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the name of the level that follows a given level into a variable.")]
[Title("Get Next Level After Name")]
public class SMGetNextLevelAfterName : SMFsmStateAction {
	[RequiredField]
    [Tooltip("The level name.")]
    public FsmString levelName;

	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the next level name.")]
    public FsmString storeResult;

    public override void Reset()
    {
		levelName = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		storeResult.Value = SMInitializeSceneManager.sceneManager.GetNextLevelAfter(levelName.Value);
        Finish();
    }
}
