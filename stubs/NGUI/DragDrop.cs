// Stand-in for NGUI (asset store UI library): drag and drop of UI items. Only the members the game's scripts call.
using UnityEngine;

/// <summary>
/// An item that can be dragged onto a UIDragDropContainer. It reacts to the messages OnDragStart, OnDrag(Vector2) and
/// OnDragEnd (the release goes to whatever UICamera.hoveredObject is then); a disabled item does not start a drag.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	protected Transform mParent;
	protected bool mDragging;
	UIDragScrollView mScroll;

	protected virtual void Start() { mTrans = transform; }

	void OnDragStart()
	{
		if (!enabled || mDragging) return;
		if (mTrans == null) mTrans = transform;
		mDragging = true;
		mParent = mTrans.parent;
		// While the item is dragged the drag must not scroll the list it sits in.
		mScroll = GetComponent<UIDragScrollView>();
		if (mScroll != null && mScroll.enabled) mScroll.enabled = false; else mScroll = null;
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragging) OnDragDropMove(new Vector3(delta.x, delta.y, 0f));
	}

	void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		if (mScroll != null) { mScroll.enabled = true; mScroll = null; }
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropMove(Vector3 delta)
	{
		transform.localPosition += delta;
	}

	/// <summary>
	/// Re-parents the item onto the container found on the surface or above it (its reparentTarget when set), or back to
	/// the parent it was dragged from (it stays where it is when there is neither); the grids of the old and new parents are laid out again.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		Transform old = transform.parent;
		Transform dest = container != null ? (container.reparentTarget != null ? container.reparentTarget : container.transform) : mParent;
		if (dest != null) transform.parent = dest;
		NGUITools.MarkParentAsChanged(gameObject);
		Reposition(dest);
		if (old != dest) Reposition(old);
		if (mParent != null && mParent != dest && mParent != old) Reposition(mParent);
	}

	static void Reposition(Transform t)
	{
		UIGrid g = t != null ? t.GetComponent<UIGrid>() : null;
		if (g != null) g.Reposition();
	}
}

/// <summary>A place items can be dropped on; they go under reparentTarget when set, else under the container.</summary>
public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
