using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{

	private int loop;
	private UILabel label;

	private int pointChangeEachFrame = 1;
	// Use this for initialization
	void Start () 
	{
		label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Counts frames; with a step of 1, frames 1 to 19 show one dot, 20 to 29 two, and 30 to 39
		// three.
		loop++;
		if(loop < pointChangeEachFrame)
		{
			label.text = string.Empty;
		}
		else if(loop < pointChangeEachFrame * 20)
		{
			label.text = ".";
		}
		else if(loop < pointChangeEachFrame * 30)
		{
			label.text = "..";
		}
		else if(loop < pointChangeEachFrame * 40)
		{
			label.text = "...";
		}
		else
		{
			// At frame 40 the count restarts, and the label keeps its three dots for that frame.
			loop = 0;
		}
	}
}
