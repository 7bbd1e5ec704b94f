// Stand-in for NGUI (asset store UI library): widgets, panels, grids, scroll views, anchors, springs. Only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A drawable UI element: colour and alpha, nothing is rendered.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100, height = 100;
	/// <summary>When set, UpdateAnchors places the widget at the target's position plus anchorOffset.</summary>
	public Transform anchorTarget;
	public Vector3 anchorOffset;
	UIPanel mPanel;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
	}

	/// <summary>The panel this widget belongs to (nearest UIPanel up the hierarchy), looked up again after MarkParentAsChanged.</summary>
	public UIPanel panel
	{
		get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject); return mPanel; }
	}

	/// <summary>Alpha as seen on screen: this widget's alpha times its panel's.</summary>
	public float finalAlpha { get { UIPanel p = panel; return (enabled && p != null) ? alpha * p.alpha : (enabled ? alpha : 0f); } }

	void ParentHasChanged() { mPanel = null; }

	public void UpdateAnchors()
	{
		if (anchorTarget != null) transform.position = anchorTarget.position + anchorOffset;
	}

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
	public UIFont bitmapFont;
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

/// <summary>Groups widgets; its alpha multiplies theirs.</summary>
public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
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

/// <summary>Keeps its object at a side of the screen (pixel coordinates, origin at the centre).</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	public Side side = Side.Center;
	public Vector2 pixelOffset;

	void Update()
	{
		float x = 0f, y = 0f, w = Screen.width * 0.5f, h = Screen.height * 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = -w;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = w;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = h;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = -h;
		transform.localPosition = new Vector3(x + pixelOffset.x, y + pixelOffset.y, transform.localPosition.z);
	}
}

/// <summary>Lays its children out in a row, cellWidth apart, in sibling order.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f, cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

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
	public float strength = 10f;

	void Update()
	{
		// Springs run in real time in NGUI, so a paused game (timeScale 0) still animates its UI.
		float dt = Time.unscaledDeltaTime;
		Vector3 p = transform.localPosition;
		p = Vector3.Lerp(p, target, 1f - Mathf.Exp(-strength * dt));
		if ((p - target).magnitude < 0.01f) { transform.localPosition = target; enabled = false; }
		else transform.localPosition = p;
	}
}
