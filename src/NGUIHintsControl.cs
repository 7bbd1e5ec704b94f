/*
 * Writes the hint counter text into the optional hintNumber label, then hands the subtitle to its
 * message controls, which also take every SetActive call.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.NGUI;

[System.Serializable]
public class NGUIHintsControl : AbstractUIControls
{
	public UILabel hintNumber;
	public NGUISubtitleControls message;
	
	private GameObject currentTutoScreen;
	
	public void ShowSubtitle(Subtitle subtitle, string hintText)
	{
		if(hintNumber){
			hintNumber.text = hintText;
		}
		
		message.ShowSubtitle(subtitle);
	}

	public override void SetActive(bool value)
	{
		message.SetActive(value);
	}
}
