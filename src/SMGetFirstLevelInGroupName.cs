/*
 * PlayMaker action that asks the scene manager for the levels of the named group and stores the
 * first one, in the order LevelsInGroup returns them, then finishes.
 */
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the name of the first level in the given group name into a variable.")]
[Title("Get First Level In Group Name")]
public class SMGetFirstLevelInGroupName : SMFsmStateAction {
	[RequiredField]
    [Tooltip("The group name.")]
    public FsmString groupName;

	[UIHint(UIHint.Variable)]
    [RequiredField]
    [Tooltip("Variable which should be filled with the name of the first level in the given group.")]
    public FsmString storeResult;

    public override void Reset()
    {
		groupName = null;
        storeResult = null;
    }
    
    public override void DoEnter()
    {
		string[] levelsInGroup = SMInitializeSceneManager.sceneManager.LevelsInGroup(groupName.Value);
		
		// An empty level list writes null instead of indexing past the end of the array.
		if(levelsInGroup.Length > 0) {
			storeResult.Value = levelsInGroup[0];
		} else {
			storeResult.Value = null;
		}
        Finish();
    }
}
