/*
 * Wires the new-game menu buttons to the game environment: start a new game, continue the saved
 * game, or go back by loading the splash screen. The listeners are registered once, in Start.
 */
using UnityEngine;

public class MenuNewGame : MonoBehaviour
{
	public UIButton boutonNouvellePartie;
	public UIButton boutonContinuer;
	public UIButton boutonRetours;

	// Use this for initialization
	void Start ()
	{
		boutonNouvellePartie.onClick.Add(new EventDelegate(onClipOnButtonNouvellePartie));
		boutonContinuer.onClick.Add(new EventDelegate(onClipOnButtonContinuer));
		boutonRetours.onClick.Add(new EventDelegate(onClipOnButtonRetours));
	} 

	private void onClipOnButtonNouvellePartie(){
		GameEnvironment.Instance.startNewGame();
	}

	private void onClipOnButtonContinuer(){
		GameEnvironment.Instance.continueSavedGame();
	}

	private void onClipOnButtonRetours(){
		GameEnvironment.Instance.SceneManager.LoadScreen("splashScreen");
	}
}
