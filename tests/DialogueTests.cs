/*
 * Plays through conversations and checks how the dialogue UI shows each kind: cinematic, portrait,
 * response menu, tutorial and hint panels. It also covers the GiveObject variable handing items
 * between characters and the objective label following the chosen language. State is read through
 * DialogueLua and DialogueManager and through scene objects found by name.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;
using Xunit;

/// <summary>Conversations, the dialogue UI, given items and hints.</summary>
public class DialogueTests
{
	[Fact]
	public void DialogueUIRoutesEachKindOfConversationToItsControl()
	{
		Play play = new Play();
		play.Do("click boutonJouer", "click boutonNouvellePartie", "wait 3");
		// The ScreenContainer panel stays disabled while a conversation runs and is enabled again
		// when it ends.
		Assert.False(Plays.Get<UIPanel>("ScreenContainer").enabled);
		Assert.NotNull(GameHost.Find("cinematicMessagePanel/intro1"));
		Assert.NotNull(GameHost.Find("imageGauche/Angelo"));
		play.Do("click continueButton");
		Assert.Equal(0, GameHost.Find("imageGauche").transform.childCount);
		play.Do("click continueButton");
		Assert.False(DialogueManager.IsConversationActive);
		Assert.True(Plays.Get<UIPanel>("ScreenContainer").enabled);

		// The canne item is given to Papi first, and his conversation then opens on the thanks
		// line.
		DialogueLua.SetItemField("canne", "inInventory", "Papi");
		string papi = play.Do("send papiTrigger OnUse", "look");
		Assert.Contains("label portraitName: Grandpa", papi);
		Assert.Contains("label subtitleLine: Merci pour la canne", papi);
		string responses = play.Do("click continueButton", "look");
		Assert.Contains("label response1Label: Oui", responses);
		Assert.Contains("label response2Label: Non", responses);
		Assert.False(Plays.Get<UIPanel>("ScreenContainer").enabled);
		// Choosing the second response, Non, ends the talk without handing over the cle, so its
		// inInventory field stays empty.
		play.Do("click response2", "click continueButton");
		Assert.True(Plays.Get<UIPanel>("ScreenContainer").enabled);
		Assert.False(DialogueManager.IsConversationActive);
		Assert.Equal(string.Empty, DialogueLua.GetItemField("cle", "inInventory").AsString);

		DialogueManager.StartConversation("TUTORIELS");
		Assert.Contains("label tutorielTitle: SE DÉPLACER", play.Do("look"));
		Assert.NotNull(GameHost.Find("tutorielMessagePanel/tuto1"));
		play.Do("click continueButton", "click continueButton", "click continueButton");
		DialogueManager.StartConversation("ASTUCES");
		Assert.Contains("label hintNumber: 1/2", play.Do("look"));
	}

	[Fact]
	public void GiveObjectHandsTheItemOverAndShowsTheNewItem()
	{
		Play play = Plays.InLevel();
		// GiveObject holds item#receiver. Starting OUTRO consumes it: the item's owner is set and
		// the variable is cleared.
		DialogueLua.SetVariable("GiveObject", "cle#Angelo");
		DialogueManager.StartConversation("OUTRO");
		Assert.Equal("Angelo", DialogueLua.GetItemField("cle", "inInventory").AsString);
		Assert.Equal(string.Empty, DialogueLua.GetVariable("GiveObject").AsString);
		UISprite indicator = Plays.Get<UISprite>("newItemIndicator");
		Assert.True(indicator.enabled);
		play.Do("click continueButton", "click inventoryButton");
		Assert.NotNull(GameHost.Find("inventoryGrid/cle2D"));
		Assert.False(indicator.enabled);

		// A held item moves to its new owner; an unknown name changes nothing.
		DialogueLua.SetVariable("GiveObject", "cle#Lola");
		DialogueManager.StartConversation("OUTRO");
		Assert.Equal("Lola", DialogueLua.GetItemField("cle", "inInventory").AsString);
		play.Do("click continueButton");
		DialogueLua.SetVariable("GiveObject", "licorne#Lola");
		DialogueManager.StartConversation("OUTRO");
		Assert.Equal(string.Empty, DialogueLua.GetVariable("GiveObject").AsString);
		Assert.Equal(string.Empty, DialogueLua.GetItemField("licorne", "inInventory").AsString);
	}

	[Fact]
	public void HintsShowInTurnThenRepeatTheLast()
	{
		Play play = Plays.InLevel();
		string first = play.Do("click boutonAstuces", "look");
		Assert.Contains("label hintNumber: 1/2", first);
		Assert.Contains("label hintLine: Avec une ficelle", first);
		Assert.Contains("label hintNumber: 2/2", play.Do("click continueButton", "click boutonAstuces", "look"));
		play.Do("click continueButton");
		// Once both hints have been shown, ASTUCES has no valid entry left, yet the button still
		// repeats the last hint.
		Assert.False(DialogueManager.ConversationHasValidEntry("ASTUCES"));
		string repeated = play.Do("click boutonAstuces", "look");
		Assert.Contains("label hintNumber: 2/2", repeated);
		Assert.Contains("label hintLine: La clé de Papi", repeated);

		// During a conversation the button does nothing.
		string during = play.Do("click boutonAstuces");
		Assert.DoesNotContain("Astuces valid entry", during);
		Assert.DoesNotContain("ShowHint", during);
	}

	[Fact]
	public void ObjectiveLabelFollowsTheInGameLanguage()
	{
		Play play = Plays.InLevel();
		Assert.Contains("label objectifLabel: Objective", play.Do("look"));
		// The language is changed through the in-game settings menu, moving the label from English
		// to German.
		play.Do("click boutonPause", "click boutonReglages", "click languageNextButton", "click menuReglagesBoutonRetours", "click boutonReprendre");
		Assert.Contains("label objectifLabel: Ziel", play.Do("look"));
	}
}
