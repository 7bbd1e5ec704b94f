using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scene Manager")]
[Tooltip("Initializes the scene manager shared by the other Scene Manager actions. Add it before them in your FSM.")]
[Title("Initialize Scene Manager")]
public class SMInitializeSceneManager : FsmStateAction {

	/// <summary>
	/// The scene manager every SMFsmStateAction uses; null until this action has run once.
	/// </summary>
	public static SMSceneManager sceneManager;

    public override void Reset()
    {
    }

    /// <summary>
    /// Derives from FsmStateAction, not SMFsmStateAction, since the base check would refuse to run
    /// before the scene manager exists.
    /// </summary>
    public override void OnEnter()
    {
		// The game's own scene manager, so the actions see the same configuration and progress.
		sceneManager = GameEnvironment.Instance.SceneManager;
        Finish();
    }
}
