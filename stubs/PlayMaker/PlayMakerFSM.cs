// Stand-in for PlayMaker (asset store visual scripting library): the component that runs an FSM on its object.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Holds one Fsm. Build it with AddState / AddTransition (the first state added is the start
/// state unless Fsm.StartState says otherwise); Start enters the start state, each frame updates
/// the active state's unfinished actions. EnterState enters a state at once (the host's `action`).
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	private Fsm fsm;

	public Fsm Fsm
	{
		get
		{
			if (fsm == null) fsm = new Fsm();
			fsm.Owner = gameObject;
			return fsm;
		}
	}

	public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
	/// <summary>The state entered at Start (by default the first one added).</summary>
	public string startState { get { return Fsm.StartState; } set { Fsm.StartState = value; } }

	public string ActiveStateName { get { return fsm == null ? "" : fsm.ActiveStateName; } }

	public FsmState AddState(string name, params FsmStateAction[] actions)
	{
		return Fsm.AddState(name, actions);
	}

	public void AddTransition(string state, string eventName, string targetState)
	{
		Fsm.AddTransition(state, eventName, targetState);
	}

	/// <summary>
	/// Enters the state now. Like an engine callback, an action's exception is logged.
	/// </summary>
	public void EnterState(string name)
	{
		try
		{
			Fsm.SetState(name);
		}
		catch (Exception e)
		{
			Engine.Report(e);
		}
	}

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	private void Start()
	{
		Fsm.Start();
	}

	private void Update()
	{
		if (fsm != null) fsm.Update();
	}
}
