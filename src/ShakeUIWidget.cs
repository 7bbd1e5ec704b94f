/*
 * Punches the widget sideways with an elastic iTween and, if asked, closes the craft panel when
 * the shake ends. While shaking, Update stops refreshing the widget's anchors, so the tweened
 * position is not overridden.
 */
using System.Collections;
using UnityEngine;

public class ShakeUIWidget : MonoBehaviour
{
	private UIWidget widget;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private bool shaking;
	private bool hideOnComplete;
	
	private void Start ()
	{
		this.widget = base.GetComponent<UIWidget>();
	}
	
	private void Update ()
	{
		if (this.shaking)
		{
		}
		else
		{
			this.widget.UpdateAnchors();
		}
	}
	
	public void shake(bool thenHide)
	{
		this.hideOnComplete = thenHide;
		Hashtable hashtable = new Hashtable();
		// The punch offsets x by 0.4, starts after 0.2 s and lasts 0.6 s. iTween calls
		// onUpdateShake and onCompleteShake by name.
		hashtable.Add("amount", new Vector3(0.4f, 0f));
		hashtable.Add("delay", .2f);
		hashtable.Add("time", .6f);
		hashtable.Add("onupdate", "onUpdateShake");
		hashtable.Add("oncomplete", "onCompleteShake");
		hashtable.Add("transition", "easeOutElastic");
		this.shaking = true;
		iTween.PunchPosition(base.gameObject, hashtable);
	}

	public void onUpdateShake ()
	{
		this.widget.transform.position = base.gameObject.transform.position;
	}
	
	public void onCompleteShake ()
	{
		this.shaking = false;
		if (this.hideOnComplete)
		{
			InventoryManager.GetInstance().closeCraftPanel();
		}
	}
}
