/*
 * Runs the universe screen. Each of three buttons sets its own flag, restarts the shared timer,
 * and then loads the credits screen or opens an external page. Update advances the timers and
 * plays a short press animation on the background of every flagged button.
 */
using UnityEngine;

public class Univers : MonoBehaviour {

	public UIButton boutonCredits;
	public GameObject fondCredits;
	float timerCredits=0;
	bool blopCredits = false;
	
	public UIButton boutonTelvoNia;
	public GameObject fondTelvoNia;
	float timerTelvoNia=0;
	bool blopTelvoNia = false;
	
	public UIButton boutonMonLudo;
	public GameObject fondMonLudo;
	float timerMonLudo=0;
	bool blopMonLudo = false;
	
	void Start () {
		blopTelvoNia = false;
		blopMonLudo = false;
		blopCredits = false;
		
		boutonCredits.onClick.Add (new EventDelegate(() => 
		{
			onClipOnButtonCredits();
		}));

		boutonTelvoNia.onClick.Add (new EventDelegate(() => 
		{
			onClipOnButtonTelvoNia();
		}));

        boutonMonLudo.onClick.Add (new EventDelegate(() => 
		{
			onClipOnButtonMonLudo();
		}));

	}

	/// <summary>
	/// All timers run every frame, but blop reads only timerTelvoNia.
	/// </summary>
	void Update () {

		timerTelvoNia += Time.deltaTime;
		timerMonLudo += Time.deltaTime;
		timerCredits += Time.deltaTime;

		// Several flagged backgrounds share the one timer, so they animate in step and all stop
		// together.
		if(blopTelvoNia)
        {
			blop(fondTelvoNia);
		}
		if(blopCredits)
        {
			blop(fondCredits);
		}
		if(blopMonLudo)
        {
			blop(fondMonLudo);
		}
	}

	void onClipOnButtonCredits (){
		
		Debug.Log("OK");
		
		blopCredits = true;
		// Every handler restarts timerTelvoNia, the one timer the animation uses.
		timerTelvoNia = 0;
		GameEnvironment.Instance.SceneManager.LoadScreen("Credits");
	}
	
	void onClipOnButtonTelvoNia (){

		Debug.Log("CLIK STUDIO");
        
		blopTelvoNia = true;
		timerTelvoNia = 0;
        
		Application.OpenURL("http://www.studio.example/");
	}
	
	void onClipOnButtonMonLudo (){

		
		blopMonLudo = true;
		timerTelvoNia = 0;
		Application.OpenURL("http://www.channel.example/");
	}
	
	/// <summary>
	/// The background shrinks by 0.01 per axis each frame for 0.05 s, then grows by the same step
	/// until 0.1 s. At 60 frames per second that is about three frames each way, from 1 to 0.97 and
	/// back. Frame counts vary with frame rate, so the last branch clears every flag, zeroes the
	/// timer and sets the scale back to exactly 1.
	/// </summary>
	void blop(GameObject bg)
	{
		if(timerTelvoNia<0.05f){
			bg.transform.localScale -= new Vector3(0.01f,0.01f,0.01f);
		}else if(timerTelvoNia>=0.05f && timerTelvoNia<0.1f){
			bg.transform.localScale += new Vector3(0.01f,0.01f,0.01f);
		}else{
			blopTelvoNia = false;
			blopCredits = false;
			blopMonLudo = false;
			timerTelvoNia = 0;
			bg.transform.localScale = new Vector3(1f,1f,1f);
		}
		
	}

}
