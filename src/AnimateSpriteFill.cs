/*
 * Drains a UISprite's fill from 1 to 0 over a given time using iTween, then sends TIMER_COMPLETE
 * to a PlayMaker FSM.
 */
using UnityEngine;
using System.Collections;

public class AnimateSpriteFill : MonoBehaviour {

	public UISprite targetSprite;
	public PlayMakerFSM fsm;

	void Start () 
	{
	}
	
	private void startTimer(float pTime)
	{
		// iTween calls onTweenUpdate and onTweenComplete by name on this object, so renaming
		// either method breaks the timer without an error.
		Hashtable tweenObject = iTween.Hash("from", 1f, "to", 0, "time", pTime,  "onupdate", "onTweenUpdate", "oncomplete", "onTweenComplete");
		iTween.ValueTo(gameObject, tweenObject);
	}
	
	private void onTweenUpdate(float newValue) 
	{
		targetSprite.fillAmount = newValue; 
	}
	
	private void onTweenComplete()
	{
		fsm.Fsm.Event("TIMER_COMPLETE");
	}
	
	void Update () 
	{
	}
}
