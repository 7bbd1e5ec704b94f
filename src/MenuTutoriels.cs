/*
 * Pages through tutorial slides laid out in a grid. Previous and next keep currentSlide between 0
 * and the last child index, slide the grid with its spring, and refresh the title, text, progress
 * marker and arrows from the TUTORIELS conversation. Closing restores indications, normal time and
 * an always-awake screen, then hides the menu.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class MenuTutoriels : MonoBehaviour
{
	private InGameGuiHelper GUIHelper;
	public UIButton boutonPrevious;
	public UIButton boutonNext;
	public UIButton boutonClose;
	public UIGrid grid;
	private SpringPosition spring;
	private BetterList<Transform> childrenList;
	private int currentSlide;
	public int panelWidth = 2400;
	public float scrollRatio = 100;

	public UILabel title;
	public UILabel description;

	public UIGrid gridProgression;
	public Transform gridProgressionBulle;

	public DialogueDatabase database;
	private Conversation conversation;

	// Use this for initialization
	void Start ()
	{
		boutonClose.onClick.Add(new EventDelegate(onClipOnButtonClose));
		boutonPrevious.onClick.Add(new EventDelegate(onClipOnButtonPrevious));
		boutonNext.onClick.Add(new EventDelegate(onClipOnButtonNext));

		childrenList = grid.GetChildList();
		spring = grid.GetComponent<SpringPosition>();
		GUIHelper = InGameGuiHelper.GetInstance();

		// Must be fetched before showDialogueText, which reads its entries.
		conversation = database.GetConversation("TUTORIELS");

		showDialogueText();

	} 

	private void onClipOnButtonClose(){
		Debug.Log("clic Close");
		if(GUIHelper && GUIHelper.indicationsContainer)
		{
			GUIHelper.indicationsContainer.SetActive(true);
			GUIHelper.allowDimming(false);
		}
		Time.timeScale = 1f;
		gameObject.SetActive(false);
	}
	
	private void onClipOnButtonPrevious(){
		Debug.Log("clic Previous");
		if(currentSlide > 0){
			currentSlide--;
			// Each slide sits 2600 units left of the previous one, e.g. slide 2 targets x -5200.
			spring.target.x = -2600 * currentSlide;
			spring.enabled = true;
			showDialogueText();
		}
	}
	
	private void onClipOnButtonNext(){
		Debug.Log("clic Next");
		if(currentSlide < childrenList.size-1){
			currentSlide ++;
			spring.target.x = -2600 * currentSlide ;
			spring.enabled = true;
			showDialogueText();
		}
	}

	private void showDialogueText(){
		// Entry IDs are one above slide indices, so slide 0 shows entry 1.
		DialogueEntry entry = conversation.GetDialogueEntry(currentSlide+1);
		title.text = entry.Title.ToUpper();
		description.text = entry.SubtitleText;

		// Moving the marker to sibling index currentSlide and repositioning places it at the
		// current slide's spot in the progress row.
		gridProgressionBulle.SetSiblingIndex(currentSlide);
		gridProgression.Reposition();

		// Arrows are hidden at either end; the bounds checks in the click handlers still guard the
		// index.
		if(currentSlide >= childrenList.size-1){
			boutonNext.gameObject.SetActive(false);
		}else{
			boutonNext.gameObject.SetActive(true);
		}
		if(currentSlide <= 0){
			boutonPrevious.gameObject.SetActive(false);
		}else{
			boutonPrevious.gameObject.SetActive(true);
		}
	}

	private void onDragFinished(){
		Debug.Log("drag finish");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
