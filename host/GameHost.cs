using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;
using Object = UnityEngine.Object;

/// <summary>
/// Does Unity's part for the game's scripts: boots the engine stand-in with the scenes of Scenes,
/// and turns typed commands into the touches, messages and frames Unity would have produced.
/// </summary>
public static class GameHost
{
	/// <summary>Fresh engine, the scenes registered in build order, scene 0 loaded and a second run.</summary>
	public static void Boot(string prefsFile, int width, int height)
	{
		Engine.Reset();
		// Clears the game assembly's writable static fields, so lazily created singletons from an
		// earlier boot are built again.
		Scenes.ResetGameStatics();
		Engine.SetScreen(width, height);
		// Prefs are loaded before any scene is built, so the first scene's scripts can read stored
		// values.
		Engine.LoadPrefs(prefsFile);
		Scenes.Register();
		// Scenes must be registered first: index 0 means the first registered scene, "start".
		Application.LoadLevel(0);
		// One second of frames lets the first scene start up before the first command is read.
		Engine.Run(1f);
	}

	/// <summary>Runs one command line; false when the host should stop. A mistyped line is reported.</summary>
	public static bool Execute(string line)
	{
		// Any failure of a command is printed as its type name and message, and true keeps the
		// host reading. Examples are a missing argument (an index error when "drag" has one word),
		// an unknown object from Find, or a number that will not parse.
		try
		{
			return Run(line);
		}
		catch (Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
			return true;
		}
	}

	private static bool Run(string line)
	{
		// Empty entries are dropped, so repeated spaces between words are harmless.
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		// The rest of the line after the command word keeps its inner spaces. For example, "show
		// UI Root/GUICamera" gives rest "UI Root/GUICamera", and Find then splits that on '/'.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "quit":
				return false;
			case "click":
				// A click that reached nothing returns early and skips the one-second run below.
				if (!Click(rest)) return true;
				break;
			case "drag":
				Drag(words[1], words[2]);
				break;
			case "slide":
				Find(words[1]).GetComponent<UISlider>().value = Parse(words[2]);
				break;
			case "send":
				// With a fourth word, the argument goes as a float when it parses in the invariant
				// culture, otherwise as the raw string. Words after the fourth are ignored.
				if (words.Length > 3) Find(words[1]).SendMessage(words[2], ParseArgument(words[3]), SendMessageOptions.DontRequireReceiver);
				else Find(words[1]).SendMessage(words[2], SendMessageOptions.DontRequireReceiver);
				break;
			case "action":
				// Returns directly because RunAction runs its own second before printing the
				// fields.
				RunAction(words);
				return true;
			case "load":
				Application.LoadLevel(rest);
				break;
			case "wait":
				Engine.Run(Parse(rest));
				return true;
			case "look":
				Look();
				return true;
			case "show":
				Show(Find(rest));
				return true;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return true;
		}
		// Reached only by commands that acted on the game.
		Engine.Run(1f);
		return true;
	}

	/// <summary>An active object by name, by name followed by (Clone), or by a Parent/Child path.</summary>
	public static GameObject Find(string name)
	{
		// Only objects active in the hierarchy are considered, and the first match in
		// Engine.AllGameObjects order wins when names repeat.
		GameObject[] all = Engine.AllGameObjects().Where(g => g.activeInHierarchy).ToArray();
		string[] path = name.Split('/');
		foreach (GameObject go in all)
		{
			if (Matches(go, path)) return go;
		}
		throw new ArgumentException("no active object named " + name);
	}

	private static bool Matches(GameObject go, string[] path)
	{
		Transform t = go.transform;
		// Compares path parts from last to first while climbing parents, so the path need not
		// start at a root. "inventoryGrid/ficelle2D" matches an object "ficelle2D(Clone)" whose
		// parent is "inventoryGrid", at any depth. Running out of parents before the path is used
		// up fails.
		for (int i = path.Length - 1; i >= 0; i--)
		{
			if (t == null || (t.name != path[i] && t.name != path[i] + "(Clone)")) return false;
			t = t.parent;
		}
		return true;
	}

	/// <summary>An object a touch on the device would reach: active, and its collider, where it has one, enabled.</summary>
	private static GameObject Touchable(string name, bool quiet = false)
	{
		string[] path = name.Split('/');
		GameObject target = Engine.AllGameObjects().FirstOrDefault(g =>
		{
			Collider collider = g.GetComponent<Collider>();
			// Same name matching as Find, and an object with no collider at all still counts as
			// touchable.
			return g.activeInHierarchy && Matches(g, path) && (collider == null || collider.enabled);
		});
		if (target == null && !quiet) Console.WriteLine("nothing that can be touched is named " + name);
		return target;
	}

	private static bool Click(string name)
	{
		// An immediate-GUI button shows up in GUILayout.Drawn as "gui button " plus its name. When
		// it is there, the missing-object message is silenced.
		bool drawn = GUILayout.Drawn.Contains("gui button " + name);
		GameObject target = Touchable(name, drawn);
		// Neither a drawn GUI button nor a touchable object: returning false makes Run skip the
		// frame run.
		if (target == null && !drawn) return false;
		if (drawn) GUILayout.Click(name);
		// When both exist, the GUI click and the OnClick message both happen.
		if (target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>The target is looked for once the item is held, as drop zones take touches only then; if it can't be touched the item is let go.</summary>
	private static void Drag(string itemName, string targetName)
	{
		GameObject item = Touchable(itemName);
		if (item == null) return;
		// The item is pressed before the target is looked up.
		item.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		GameObject target = Touchable(targetName);
		if (target == null)
		{
			item.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			return;
		}
		item.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		// Drop handlers see the target as the hovered object during OnDrag and OnDragEnd. It is
		// cleared afterwards so later input does not find a stale hover.
		UICamera.hoveredObject = target;
		// A non-zero drag delta.
		item.SendMessage("OnDrag", new Vector2(1f, 1f), SendMessageOptions.DontRequireReceiver);
		item.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		item.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		UICamera.hoveredObject = null;
	}

	private static float Parse(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	private static object ParseArgument(string text)
	{
		float number;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
		return text;
	}

	/// <summary>One action in a one-state FSM on a new object, entered now; its fields after a second.</summary>
	private static void RunAction(string[] words)
	{
		// The game assembly is searched before PlayMaker's, and the first type with that short
		// name is taken.
		Type type = FindType(words[1]);
		FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type);
		// Reset runs before the typed fields are assigned, so the typed values are not overwritten
		// by defaults.
		action.Reset();
		for (int i = 2; i < words.Length; i++)
		{
			// Splits at the first '=' only, so "text=a=b" sets text to "a=b". An unknown or
			// non-public field name leaves field null, and the error is reported by Execute.
			string[] pair = words[i].Split(new[] { '=' }, 2);
			FieldInfo field = type.GetField(pair[0]);
			field.SetValue(action, FsmValue(field.FieldType, pair[1]));
		}
		GameObject owner = new GameObject("action " + words[1]);
		PlayMakerFSM fsm = owner.AddComponent<PlayMakerFSM>();
		fsm.AddState("State", action);
		// The state is entered at once. The following second lets the action update before its
		// fields are printed.
		fsm.EnterState("State");
		Engine.Run(1f);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Console.WriteLine("  " + field.Name + " = " + Format(field.GetValue(action)));
		}
	}

	private static Type FindType(string name)
	{
		foreach (Assembly assembly in new[] { typeof(World).Assembly, typeof(PlayMakerFSM).Assembly })
		{
			Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name);
			if (type != null) return type;
		}
		throw new ArgumentException("no action named " + name);
	}

	private static object FsmValue(Type type, string text)
	{
		// Only FsmString, FsmBool, FsmFloat and FsmOwnerDefault can be set from text. An owner is
		// given as an active object's name and resolved through Find.
		if (type == typeof(FsmString)) return new FsmString { Value = text };
		if (type == typeof(FsmBool)) return new FsmBool { Value = bool.Parse(text) };
		if (type == typeof(FsmFloat)) return new FsmFloat { Value = Parse(text) };
		if (type == typeof(FsmOwnerDefault))
		{
			FsmOwnerDefault owner = new FsmOwnerDefault();
			owner.OwnerOption = OwnerDefaultOption.SpecifyGameObject;
			owner.GameObject = new FsmGameObject { Value = Find(text) };
			return owner;
		}
		throw new ArgumentException("can't set a " + type.Name + " from text");
	}

	/// <summary>The scene's name, every active label's text, every active button's name and what the immediate GUI drew.</summary>
	private static void Look()
	{
		// Prints one summary of the current scene for a reader.
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (GameObject go in Engine.AllGameObjects().Where(g => g.activeInHierarchy))
		{
			UILabel label = go.GetComponent<UILabel>();
			// Disabled labels and buttons are skipped even on active objects.
			if (label != null && label.enabled) Console.WriteLine("  label " + go.name + ": " + label.text);
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && button.enabled) Console.WriteLine("  button " + go.name);
		}
		foreach (string drawn in GUILayout.Drawn) Console.WriteLine("  " + drawn);
	}

	/// <summary>The object's active state, position, children and its components' public fields.</summary>
	private static void Show(GameObject go)
	{
		// activeSelf is shown here, so an object inside an inactive parent can still read as
		// active.
		Console.WriteLine(go.name + " active " + go.activeSelf + " position " + go.transform.position + " rotation " + go.transform.rotation.eulerAngles + " scale " + go.transform.localScale);
		foreach (Transform child in go.transform)
		{
			Console.WriteLine("  child " + child.name + (child.gameObject.activeSelf ? "" : " (inactive)"));
		}
		foreach (Component component in go.GetComponents<Component>())
		{
			// Transform is skipped because its values are printed on the first line.
			if (component is Transform) continue;
			Console.WriteLine("  " + component.GetType().Name + (component is Behaviour && !((Behaviour)component).enabled ? " (disabled)" : ""));
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Console.WriteLine("    " + field.Name + " = " + Format(field.GetValue(component)));
			}
			foreach (PropertyInfo property in ShownProperties(component))
			{
				Console.WriteLine("    " + property.Name + " = " + Format(property.GetValue(component, null)));
			}
		}
	}

	/// <summary>The values NGUI and the engine keep behind properties that a reader wants to see.</summary>
	private static IEnumerable<PropertyInfo> ShownProperties(Component component)
	{
		string[] names = { "text", "alpha", "fillAmount", "value", "isEnabled", "volumeSFX", "volumeMusic", "ActiveStateName", "color" };
		foreach (string name in names)
		{
			PropertyInfo property = component.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			// Names a component lacks are skipped, as are indexers and write-only properties.
			if (property != null && property.GetIndexParameters().Length == 0 && property.CanRead) yield return property;
		}
		// Format prints a material as its color.
		if (component is Renderer) yield return component.GetType().GetProperty("material");
	}

	private static string Format(object value)
	{
		if (value == null) return "null";
		// Checked before the UnityEngine.Object case, which would otherwise print only the
		// material's name.
		if (value is Material) return "color " + ((Material)value).color;
		Object unityObject = value as Object;
		// The cast to object tests the reference itself. Unity's overloaded == then tells a
		// destroyed object apart from a live one.
		if ((object)unityObject != null) return unityObject == null ? "null (destroyed)" : unityObject.name;
		if (value is string) return "\"" + value + "\"";
		// PlayMaker value wrappers such as FsmFloat are unwrapped through their Value property and
		// formatted again.
		PropertyInfo fsmValue = value.GetType().Namespace == "HutongGames.PlayMaker" ? value.GetType().GetProperty("Value") : null;
		if (fsmValue != null) return Format(fsmValue.GetValue(value, null));
		// Collections print as bracketed lists, with each element formatted the same way.
		if (value is IEnumerable && !(value is string)) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
		// Invariant culture, so 0.5 prints as "0.5" whatever the machine's locale.
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
