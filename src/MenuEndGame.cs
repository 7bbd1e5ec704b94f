/*
 * Wires the end-of-level buttons: one restarts the current level, the other continues to the next
 * level, both through the game environment singleton.
 */
using UnityEngine;

public class MenuEndGame : MonoBehaviour
{
	public UIButton boutonNouvellePartie;
	public UIButton boutonContinuer;

	// Use this for initialization
	void Start ()
	{
		boutonNouvellePartie.onClick.Add(new EventDelegate(onClipOnButtonNouvellePartie));
		boutonContinuer.onClick.Add(new EventDelegate(onClipOnButtonContinuer));
	} 

	private void onClipOnButtonNouvellePartie(){
		GameEnvironment.Instance.restartLevel();
	}

	private void onClipOnButtonContinuer(){
		GameEnvironment.Instance.continueToNextLevel();
	}
	
}
