// Stand-in for PlayMaker (asset store visual scripting library): the variable types the game's actions hold.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>Base of the FSM variables.</summary>
	public abstract class NamedVariable
	{
		public string Name = "";
	}

	/// <summary>A variable holding one value of its type.</summary>
	public abstract class FsmVariable<T> : NamedVariable
	{
		public T Value { get; set; }
	}

	public class FsmString : FsmVariable<string>
	{
		public FsmString() { Value = ""; }
		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
	}

	public class FsmBool : FsmVariable<bool>
	{
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmFloat : FsmVariable<float>
	{
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmVector3 : FsmVariable<Vector3> { }

	public class FsmGameObject : FsmVariable<GameObject> { }

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	/// <summary>
	/// Either the FSM's owner (the default) or a given object; Fsm.GetOwnerDefaultTarget resolves it.
	/// </summary>
	public class FsmOwnerDefault : NamedVariable
	{
		public OwnerDefaultOption OwnerOption = OwnerDefaultOption.UseOwner;
		public FsmGameObject GameObject = new FsmGameObject();
	}
}
