// Stand-in for PlayMaker (asset store visual scripting library): actions, states and the state machine that runs them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// One step of a state. Entered with the state, updated each frame until it finishes, exited
	/// when the state is left.
	/// </summary>
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		public bool Finished { get; private set; }

		public GameObject Owner { get { return Fsm == null ? null : Fsm.Owner; } }
		public string Name { get { return GetType().Name; } }

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }

		/// <summary>Marks the action done; once every action of its state is done the state gets FINISHED.</summary>
		public void Finish()
		{
			Finished = true;
			if (Fsm != null) Fsm.ActionFinished(this);
		}

		public void LogError(string text)
		{
			Debug.LogError(Name + ": " + text);
		}

		internal void Restart() { Finished = false; }

		/// <summary>
		/// Gives every null public variable field a fresh variable, as Unity's serializer does for the
		/// actions of a saved FSM.
		/// </summary>
		internal void FillVariables()
		{
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(this) == null)
					field.SetValue(this, Activator.CreateInstance(field.FieldType));
			}
		}
	}

	public class FsmState
	{
		public readonly string Name;
		public readonly FsmStateAction[] Actions;
		internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

		public FsmState(string name, FsmStateAction[] actions)
		{
			Name = name;
			Actions = actions;
		}
	}

	/// <summary>
	/// A state machine: named states holding actions, and transitions from a state on an event to
	/// another state.
	/// </summary>
	public class Fsm
	{
		public const string FinishedEvent = "FINISHED";

		private readonly List<FsmState> states = new List<FsmState>();
		private bool entering;

		public string Name = "FSM";
		public GameObject Owner { get; internal set; }
		public string StartState;
		public FsmState ActiveState { get; private set; }
		public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }
		public bool Started { get; private set; }

		public FsmState AddState(string name, params FsmStateAction[] actions)
		{
			FsmState state = new FsmState(name, actions ?? new FsmStateAction[0]);
			foreach (FsmStateAction action in state.Actions)
			{
				action.Fsm = this;
				action.State = state;
				action.FillVariables();
			}
			states.Add(state);
			if (StartState == null) StartState = name;
			return state;
		}

		public FsmState GetState(string name)
		{
			foreach (FsmState state in states)
				if (state.Name == name) return state;
			return null;
		}

		public void AddTransition(string stateName, string eventName, string targetState)
		{
			FsmState state = GetState(stateName);
			if (state == null) throw new ArgumentException("No state " + stateName + " in " + Name);
			state.Transitions[eventName] = targetState;
		}

		/// <summary>Enters the start state, once.</summary>
		public void Start()
		{
			if (Started || StartState == null) return;
			SetState(StartState);
		}

		/// <summary>Leaves the active state (OnExit of its actions) and enters the named one.</summary>
		public void SetState(string name)
		{
			FsmState next = GetState(name);
			if (next == null) throw new ArgumentException("No state " + name + " in " + Name);
			Started = true;
			if (ActiveState != null)
				foreach (FsmStateAction action in ActiveState.Actions) action.OnExit();
			ActiveState = next;
			foreach (FsmStateAction action in next.Actions) action.Restart();

			entering = true;
			try
			{
				foreach (FsmStateAction action in next.Actions)
				{
					action.OnEnter();
					if (ActiveState != next) return;
				}
			}
			finally
			{
				if (ActiveState == next) entering = false;
			}
			CheckFinished();
		}

		/// <summary>Moves to the state the active state's transition for this event names; otherwise nothing.</summary>
		public void Event(string eventName)
		{
			if (ActiveState == null) return;
			string target;
			if (ActiveState.Transitions.TryGetValue(eventName, out target))
				SetState(target);
		}

		/// <summary>One frame: OnUpdate of the active state's unfinished actions.</summary>
		public void Update()
		{
			FsmState state = ActiveState;
			if (state == null) return;
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.Finished) action.OnUpdate();
				if (ActiveState != state) return;
			}
		}

		internal void ActionFinished(FsmStateAction action)
		{
			if (action.State == ActiveState && !entering) CheckFinished();
		}

		private void CheckFinished()
		{
			FsmState state = ActiveState;
			if (state == null) return;
			foreach (FsmStateAction action in state.Actions)
				if (!action.Finished) return;
			Event(FinishedEvent);
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return Owner;
			return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
		}
	}
}
