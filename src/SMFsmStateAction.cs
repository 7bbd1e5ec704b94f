using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Base for actions that need the scene manager associate with the current Fsm object.
/// </summary>
public abstract class SMFsmStateAction : FsmStateAction {
	/// <summary>
	/// Virtual so subclasses can add checks; the base requires only an initialized scene manager.
	/// </summary>
	protected virtual bool CheckDependencies()
	{
		if(SMInitializeSceneManager.sceneManager == null)
		{
			LogError("Scene manager is not initialized. Add a 'Initialize Scene Manager' action to your FSM.");
			return false;
		}
		
		return true;
	}
	
    public override void OnEnter()
    {
		// Finish still runs on failure, so the state can move on and DoEnter is never reached.
		if(!CheckDependencies())
		{
			Finish();
			return;
		}

		DoEnter();
    }

    /// <summary>
    /// Runs only after CheckDependencies passed, so the shared scene manager is never null here.
    /// </summary>
    public abstract void DoEnter();
}
