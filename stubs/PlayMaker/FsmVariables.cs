// Stand-in for PlayMaker (asset store visual scripting library): the variable types the game's actions hold.
using System;
using System.Globalization;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Base of the FSM variables. RawValue gets the value as an object and sets it from a value of
	/// the right type or from its text (a number, true/false, "x,y,z", or an object's name).
	/// </summary>
	public abstract class NamedVariable
	{
		public string Name = "";

		public abstract object RawValue { get; set; }

		public override string ToString()
		{
			object value = RawValue;
			if (value == null) return "null";
			if (value is bool) return ((bool)value) ? "true" : "false";
			if (value is float) return ((float)value).ToString(CultureInfo.InvariantCulture);
			if (value is UnityEngine.Object) return ((UnityEngine.Object)value) ? ((UnityEngine.Object)value).name : "null";
			return value.ToString();
		}

		internal static GameObject FindObject(object value)
		{
			if (value == null) return null;
			GameObject go = value as GameObject;
			if (go != null) return go;
			Component component = value as Component;
			if (component != null) return component.gameObject;
			return GameObject.Find(value.ToString());
		}
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = "";

		public FsmString() { }
		public FsmString(string value) { Value = value; }

		public override object RawValue
		{
			get { return Value; }
			set { Value = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture); }
		}

		public static implicit operator FsmString(string value) { return new FsmString(value); }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }

		public FsmBool() { }
		public FsmBool(bool value) { Value = value; }

		public override object RawValue
		{
			get { return Value; }
			set { Value = value is string ? bool.Parse((string)value) : Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
		}

		public static implicit operator FsmBool(bool value) { return new FsmBool(value); }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }

		public FsmFloat() { }
		public FsmFloat(float value) { Value = value; }

		public override object RawValue
		{
			get { return Value; }
			set { Value = Convert.ToSingle(value, CultureInfo.InvariantCulture); }
		}

		public static implicit operator FsmFloat(float value) { return new FsmFloat(value); }
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value { get; set; }

		public FsmVector3() { }
		public FsmVector3(Vector3 value) { Value = value; }

		public override object RawValue
		{
			get { return Value; }
			set
			{
				if (value is Vector3) { Value = (Vector3)value; return; }
				string[] parts = Convert.ToString(value, CultureInfo.InvariantCulture).Trim('(', ')', ' ').Split(',');
				Value = new Vector3(
					float.Parse(parts[0], CultureInfo.InvariantCulture),
					parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0f,
					parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0f);
			}
		}

		public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3(value); }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }

		public FsmGameObject() { }
		public FsmGameObject(GameObject value) { Value = value; }

		public override object RawValue
		{
			get { return Value; }
			set { Value = FindObject(value); }
		}

		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject(value); }
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	/// <summary>
	/// Either the FSM's owner (the default) or a given object; Fsm.GetOwnerDefaultTarget resolves it.
	/// </summary>
	public class FsmOwnerDefault : NamedVariable
	{
		public OwnerDefaultOption OwnerOption = OwnerDefaultOption.UseOwner;
		public FsmGameObject GameObject = new FsmGameObject();

		public FsmOwnerDefault() { }
		public FsmOwnerDefault(GameObject value) { Set(value); }

		private void Set(GameObject value)
		{
			OwnerOption = OwnerDefaultOption.SpecifyGameObject;
			GameObject = new FsmGameObject(value);
		}

		/// <summary>The given object, or null when the owner is used.</summary>
		public override object RawValue
		{
			get { return OwnerOption == OwnerDefaultOption.UseOwner ? null : GameObject.Value; }
			set { Set(FindObject(value)); }
		}

		public override string ToString()
		{
			return OwnerOption == OwnerDefaultOption.UseOwner ? "owner" : base.ToString();
		}

		public static implicit operator FsmOwnerDefault(GameObject value) { return new FsmOwnerDefault(value); }
	}
}
