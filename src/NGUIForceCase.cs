/*
 * Forces a label's text to upper or lower case on Start and each later enable; upper case wins
 * when both flags are set.
 */
using UnityEngine;

public class NGUIForceCase : MonoBehaviour
{
	public bool toUpperCase = false;
	public bool toLowerCase = false;
	bool mStarted = false;
	
	void OnEnable () { if (mStarted) OnLocalize(); }
	
	void Start ()
	{
		mStarted = true;
		OnLocalize();
	}
	
	void OnLocalize ()
	{
		UILabel lbl = GetComponent<UILabel>();
		if(toUpperCase){
			lbl.text = lbl.text.ToUpper();
		}else if(toLowerCase){
			lbl.text = lbl.text.ToLower();
		}
	}
}
