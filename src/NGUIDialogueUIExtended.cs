/*
 * Extends the NGUI dialogue UI to route each subtitle to one of four displays by its conversation:
 * cinematics (a title containing CINEMATIC, or INTRO/OUTRO), tutorials, hints (ASTUCES or
 * ASTUCES_REPEAT), or the standard dialogue panel. Start resolves these conversation IDs from the
 * master database before calling base.Start. Every subtitle hides the main in-game GUI and the
 * response menu, and HideSubtitle brings the GUI back. Each route that shows something first hides
 * the other displays.
 */
using UnityEngine;
using System;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.NGUI;


public class NGUIDialogueUIExtended : PixelCrushers.DialogueSystem.NGUI.NGUIDialogueUI
{
	/// <summary>
	/// The value -1000 stays in place for INTRO and OUTRO when those conversations are absent from
	/// the database.
	/// </summary>
	private int CONVERSATION_ID_ASTUCES = -1000;
	private int CONVERSATION_ID_ASTUCE_REPEAT = -1000;
	private int CONVERSATION_ID_TUTORIELS = -1000;
	private int CONVERSATION_ID_INTRO = -1000;
	private int CONVERSATION_ID_OUTRO = -1000;
	private int CONVERSATION_ID_CINEMATICS = -1000;
	
	
	public NGUITutorielControl tutoriels;
	public NGUIHintsControl hints;
	public NGUITutorielControl cinematics;
	
	private int[] CONVERSATIONS_CINEMATICS;
	
	private InventoryManager inventory;
	private InGameGuiHelper GuiHelper;
	
	
	//------------------METHODES INTERFACE------------------
	virtual public void Start()
	{
		CONVERSATION_ID_ASTUCES = DialogueManager.MasterDatabase.GetConversation("ASTUCES").id;
		CONVERSATION_ID_ASTUCE_REPEAT = DialogueManager.MasterDatabase.GetConversation("ASTUCES_REPEAT").id;
		CONVERSATION_ID_TUTORIELS = DialogueManager.MasterDatabase.GetConversation("TUTORIELS").id;
		
		Conversation intro = DialogueManager.MasterDatabase.GetConversation("INTRO");
		if (intro != null)
		{
			CONVERSATION_ID_INTRO = intro.id;
		}
		
		Conversation outro = DialogueManager.MasterDatabase.GetConversation("OUTRO");
		if (outro != null)
		{
			CONVERSATION_ID_OUTRO = outro.id;
		}
	
		inventory = InventoryManager.GetInstance();
		GuiHelper = InGameGuiHelper.GetInstance();
		tutoriels.Hide();
		hints.Hide();
		base.Start();
	}
	
	private string ColorToHex(EmphasisSetting settings)
	{
		Color color = new Color(settings.color.r, settings.color.g, settings.color.b, settings.color.a);
		// Each 0..1 channel is scaled to a 0..255 byte, e.g. white gives FFFFFF.
		string hex = ((int)(color.r*255)).ToString("X2") + ((int)(color.g*255)).ToString("X2") + ((int)(color.b*255)).ToString("X2");
		return hex;
	}
	public override void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
	{
		Debug.Log("ShowResponses");
		GuiHelper.showInGameGui(false);
		base.ShowResponses(subtitle, responses, timeout);
	}
	
	public override void HideSubtitle(Subtitle subtitle)
	{
		GuiHelper.showInGameGui(true);
		Debug.Log("HideSubtitle");
		base.HideSubtitle(subtitle);
	}
	
	public override void ShowSubtitle(Subtitle subtitle)
	{

		bool isAstuce =  subtitle.dialogueEntry.conversationID == CONVERSATION_ID_ASTUCES ||
			subtitle.dialogueEntry.conversationID == CONVERSATION_ID_ASTUCE_REPEAT;
		bool isTuto = subtitle.dialogueEntry.conversationID == CONVERSATION_ID_TUTORIELS;
		
		// The title is checked on each subtitle, so any conversation whose title contains
		// CINEMATIC is routed as a cinematic without needing a stored ID.
		bool isCinematic = DialogueManager.MasterDatabase.GetConversation(subtitle.dialogueEntry.conversationID).Title.IndexOf("CINEMATIC") > -1;
		bool isIntro = subtitle.dialogueEntry.conversationID == CONVERSATION_ID_OUTRO || subtitle.dialogueEntry.conversationID == CONVERSATION_ID_INTRO;

		GuiHelper.showInGameGui(false);
		// The order sets precedence: cinematic or intro/outro first, then tutorial, then hint,
		// then standard dialogue.
		if (isCinematic || isIntro)
		{
			ShowCinematics(subtitle);
		}
		else if (isTuto)
		{
			ShowTuto(subtitle);
		}
		else if (isAstuce)
		{
			ShowHint(subtitle);
		}
		else 
		{
			tutoriels.Hide();
			hints.Hide();
			cinematics.Hide();
			this.UIRoot.Show();
			
			Dialogue.Show();
			
			Debug.Log("ShowSubtitle : "+subtitle.dialogueEntry.DialogueText);
			Debug.Log("ShowSubtitle.isGroup : "+subtitle.dialogueEntry.isGroup);
			Debug.Log("ShowSubtitle.HasResponseMenuSequence : "+subtitle.dialogueEntry.HasResponseMenuSequence());
			Debug.Log("ShowSubtitle.sequence : "+subtitle.dialogueEntry.Sequence);
			
			
			base.ShowSubtitle(subtitle);
			
			// This runs after base.ShowSubtitle, so the localized actor name is written last, over
			// whatever the portrait label held.
			forceActorName(subtitle);
			
			// Non-empty text needs no extra step; an empty subtitle on an open dialogue is only
			// logged.
			if (subtitle != null && string.IsNullOrEmpty(subtitle.formattedText.text) == false) {
			} else if (IsOpen)
			{
				Debug.Log("Skip empty subtitle ID : "+subtitle.dialogueEntry.id);
			}
		}
		// Responses are hidden after every subtitle, whichever display took it.
		HideResponses();
	}
	
	private void forceActorName(Subtitle subtitle)
	{

		int actorInfosID = subtitle.dialogueEntry.ActorID;
		Actor actor = PixelCrushers.DialogueSystem.DialogueManager.MasterDatabase.GetActor(actorInfosID);
		
		if(actor != null && !string.IsNullOrEmpty(actor.LocalizedName)){
			(actor.IsPlayer ? dialogue.pcSubtitle : dialogue.npcSubtitle).portraitName.text = actor.LocalizedName;
		}
	}
	
	private string formatText (string pSource)
	{
		// Only the literal [em1] tag is removed; other tags stay.
		return pSource.Replace("[em1]",string.Empty);
	}
	
	private void ShowHint(Subtitle subtitle)
	{
		Debug.Log("ShowHint : "+subtitle.dialogueEntry.DialogueText);
		// Lets the inventory set its current hint number from the subtitle before the counter is
		// formatted, e.g. 2 of 3 shows 2/3.
		inventory.setAstuceNumberFromTitle(subtitle);

		
		
		Debug.Log("hiding tuto");
		tutoriels.Hide();
		cinematics.Hide();
		Dialogue.Hide();
		
		Debug.Log("showing root");
		this.UIRoot.Show();
		Debug.Log("showing subtitle");
		hints.ShowSubtitle(subtitle, ""+inventory.currentNumberOfHints+"/"+inventory.maxNumberOfHints);
	}
	
	private void ShowTuto(Subtitle subtitle)
	{
		Debug.Log("ShowTuto : "+subtitle.dialogueEntry.DialogueText);
		
		hints.Hide();
		cinematics.Hide();
		Dialogue.Hide();
		this.UIRoot.Show();
		tutoriels.ShowSubtitle(subtitle, "Prefabs/ecranTutos/");
	}
	
	private void ShowCinematics(Subtitle subtitle)
	{
		Debug.Log("ShowCinematics : "+subtitle.dialogueEntry.DialogueText);
		
		// An empty cinematic line shows nothing and leaves the current displays as they are, while
		// the in-game GUI stays hidden.
		if (subtitle != null && string.IsNullOrEmpty(subtitle.formattedText.text) == false) {
			hints.Hide();
			tutoriels.Hide();
			Dialogue.Hide();
			
			this.UIRoot.Show();
			cinematics.ShowSubtitle(subtitle, "Prefabs/intro/");
		}
	}
	
	public override void ShowAlert(string message, float duration)
	{
		base.ShowAlert(message, duration);
	}
}
