// Stand-in for iTween (asset store tweening library): ValueTo, PunchPosition, Stop and Hash, the members the game calls.
using System;
using System.Collections;
using UnityEngine;

/// <summary>One tween on the tweened object: after its delay it runs for its time (scaled), sending onupdate each frame and oncomplete at the end.</summary>
public class iTween : MonoBehaviour
{
	private enum Kind { Value, PunchPosition }

	private Kind kind;
	private float from, to;
	private Vector3 amount;
	private Vector3 origin;
	private float delay;
	private float time = 1f;
	private float elapsed;
	private bool begun;
	private string onUpdate, onComplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Tweens a float from "from" to "to" over "time" after "delay", sending it to "onupdate" on the target.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Value);
		tween.from = Number(args, "from", 0f);
		tween.to = Number(args, "to", 0f);
	}

	/// <summary>Shakes the local position by a decaying "amount" over "time" after "delay"; ends exactly where it started.</summary>
	public static void PunchPosition(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.PunchPosition);
		tween.amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
	}

	/// <summary>Stops every running tween.</summary>
	public static void Stop()
	{
		foreach (iTween tween in (iTween[])FindObjectsOfType(typeof(iTween)))
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	private static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.delay = Number(args, "delay", 0f);
		tween.time = Number(args, "time", 1f);
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		return tween;
	}

	private static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	private void Update()
	{
		float step = Time.deltaTime;
		if (delay > 0f)
		{
			delay -= step;
			if (delay > 0f) return;
			step = -delay;
			delay = 0f;
		}
		elapsed += step;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(t);
		if (t >= 1f)
		{
			enabled = false;
			if (!string.IsNullOrEmpty(onComplete)) gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
			Destroy(this);
		}
	}

	private void Apply(float t)
	{
		if (kind == Kind.Value)
		{
			float value = from + (to - from) * t;
			if (!string.IsNullOrEmpty(onUpdate)) gameObject.SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
			return;
		}
		if (!begun)
		{
			begun = true;
			origin = transform.localPosition;
		}
		// Two swings that die away; at t = 1 the offset is exactly zero.
		float swing = t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
		transform.localPosition = origin + amount * swing;
		if (!string.IsNullOrEmpty(onUpdate)) gameObject.SendMessage(onUpdate, SendMessageOptions.DontRequireReceiver);
	}
}
