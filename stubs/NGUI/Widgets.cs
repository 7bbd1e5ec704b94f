// Stand-in for NGUI (asset store UI library): widgets, panels, grids, scroll views, anchors, springs. Only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A drawable UI element: colour and alpha, nothing is rendered.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
	}

	/// <summary>No widget is anchored here: nothing to update.</summary>
	public void UpdateAnchors() { }

	/// <summary>Puts the widget on whole pixels at unit scale.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		transform.localScale = Vector3.one;
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

/// <summary>Groups widgets (shown and hidden with its object).</summary>
public class UIPanel : MonoBehaviour
{
}

/// <summary>A sprite sheet; a reference atlas forwards to its replacement.</summary>
public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

/// <summary>A text field: its label shows the typed value, or defaultText while empty.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mDefault = "", mValue = "";
	public string defaultText { get { return mDefault; } set { mDefault = value ?? ""; Refresh(); } }
	public string value { get { return mValue; } set { mValue = value ?? ""; Refresh(); } }
	void Refresh() { if (label != null) label.text = mValue.Length > 0 ? mValue : mDefault; }
}

/// <summary>Keeps its object at the centre of the screen (the only side the scenes use).</summary>
public class UIAnchor : MonoBehaviour
{
	void Update()
	{
		transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
	}
}

/// <summary>Lays its children out in a row, cellWidth apart, in sibling order.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	void Start() { Reposition(); }

	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in GetChildList())
		{
			if (!t.gameObject.activeSelf) continue;
			Vector3 p = new Vector3(i * cellWidth, 0f, t.localPosition.z);
			t.localPosition = p;
			// A spring on the child would otherwise pull it away from its cell.
			SpringPosition sp = t.GetComponent<SpringPosition>();
			if (sp != null) sp.target = p;
			i++;
		}
	}

	public BetterList<Transform> GetChildList()
	{
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		return list;
	}
}

/// <summary>Scrolls its content (this transform); ResetPosition goes back to where it started.</summary>
public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;
	bool mStarted;

	void Awake() { mStart = transform.localPosition; mStarted = true; }

	public void Scroll(Vector2 delta)
	{
		if (!mStarted) Awake();
		transform.localPosition += new Vector3(delta.x, 0f, 0f);
	}

	public void ResetPosition()
	{
		if (mStarted) transform.localPosition = mStart;
	}
}

/// <summary>Drags on this object scroll the given (or the enclosing) scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (scrollView != null) scrollView.Scroll(delta);
	}
}

/// <summary>The UI event system: only what is under the pointer (set by the host while dragging).</summary>
public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
}

/// <summary>While enabled, eases its local position toward target and switches itself off on arrival.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;

	void Update()
	{
		// Springs run in real time in NGUI, so a paused game (timeScale 0) still animates its UI.
		float dt = Time.unscaledDeltaTime;
		Vector3 p = transform.localPosition;
		p = Vector3.Lerp(p, target, 1f - Mathf.Exp(-10f * dt));
		if ((p - target).magnitude < 0.01f) { transform.localPosition = target; enabled = false; }
		else transform.localPosition = p;
	}
}
