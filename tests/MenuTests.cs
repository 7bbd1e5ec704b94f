/*
 * Taps through the menus and screens as a user would, starting from a new Play, and checks the
 * scene names, buttons and labels in its log. Relaunch starts again with what was saved, which is
 * how the language, volume and level tests check what lasts across launches. The language test
 * changes the process's LANG variable and restores the earlier value in a finally block, even when
 * an assertion fails.
 */
using System;
using Xunit;

/// <summary>The menus and screens, tapped through as a user would.</summary>
public class MenuTests
{
	[Fact]
	public void StartLoadsTheSplashScreenByItself()
	{
		string look = new Play().Do("look");
		Assert.Contains("scene splashScreen", look);
		Assert.Contains("button boutonJouer", look);
		Assert.Contains("button boutonReglages", look);
		Assert.Contains("button boutonUnivers", look);
	}

	[Fact]
	public void FirstLaunchChoosesTheLanguageFromTheSystemAndLaterLaunchesKeepIt()
	{
		// Kept for the finally block; if it is null, restoring it removes the variable again.
		string previous = Environment.GetEnvironmentVariable("LANG");
		try
		{
			foreach (string[] pair in new[] { new[] { "de_DE.UTF-8", "DE" }, new[] { "fr_FR.UTF-8", "FR" }, new[] { "en_US.UTF-8", "EN" } })
			{
				// Each system language maps to a two-letter code at the end of the log: de_DE to
				// DE, fr_FR to FR, en_US to EN.
				Environment.SetEnvironmentVariable("LANG", pair[0]);
				Play play = new Play();
				Assert.EndsWith("LANGUAGE:" + pair[1], play.Log.Trim());
				// The relaunch runs under German yet must still end with the first launch's
				// language, so the saved choice wins over the system one; for the German pair both
				// launches agree anyway.
				Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
				Assert.EndsWith("LANGUAGE:" + pair[1], play.Relaunch().Log.Trim());
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", previous);
		}
	}

	[Fact]
	public void SplashButtonsOpenTheirScreens()
	{
		Play play = new Play();
		Assert.Contains("scene NewGame", play.Do("click boutonJouer", "look"));
		Assert.Contains("scene splashScreen", play.Do("click boutonRetours", "look"));
		Assert.Contains("scene Settings", play.Do("click boutonReglages", "look"));
		// Univers is opened from a new Play, not from the Settings screen.
		Assert.Contains("scene Univers", new Play().Do("click boutonUnivers", "look"));
	}

	[Fact]
	public void ResolutionPicksTheAtlasAndFontsByScreenHeight()
	{
		// Screen height picks the atlas: 480 gives SD, 960 gives HD and 2048 gives SHD, and the
		// fonts follow.
		Play sd = new Play(null, 800, 480);
		Assert.Contains("ReplacementAtlas name : AtlasSD", sd.Log);
		Assert.Contains("ReplacementFontBis name : FontSDBis", sd.Log);
		Assert.Contains("label screenWidth: 800", sd.Do("look"));
		Assert.Contains("label screenHeight: 480", sd.Do("look"));
		Assert.Contains("ReplacementAtlas name : AtlasHD", new Play(null, 1280, 960).Log);
		Play shd = new Play(null, 2732, 2048);
		Assert.Contains("ReplacementAtlas name : AtlasSHD", shd.Log);
		// At the largest size the reference atlas and font both point at their SHD replacements.
		Assert.Contains("replacement = AtlasSHD", shd.Do("show ReferenceAtlas"));
		Assert.Contains("replacement = FontSHD", shd.Do("show ReferenceFont"));
	}

	[Fact]
	public void NewGamePlaysTheIntroOfTheLanguageResetsTheGroupAndLoadsItsFirstLevel()
	{
		Play play = new Play();
		string english = play.Do("click boutonJouer", "click boutonNouvellePartie", "wait 2");
		Assert.Contains("[video] android_intro_va_light", english);
		// The log shows the saved level before and after the new game starts, both M1_N1_PA here.
		Assert.Contains("was in M1_N1_PA Continue : M1_N1_PA", english);
		Assert.Contains("loading room : Salon", english);
		Assert.Contains("scene M1_N1_PA", play.Do("look"));

		// A later launch in French: the saved level goes back to New and the French intro plays.
		Play french = play.Relaunch();
		// Going back one from English lands on French, so the language list wraps around.
		french.Do("click boutonReglages", "click languagePreviousButton");
		string again = french.Do("load NewGame", "click boutonNouvellePartie");
		Assert.Contains("[video] android_intro_vf_light", again);
		Assert.Contains("was in M1_N1_PA Continue : M1_N1_PA", again);

		Play continued = french.Relaunch();
		// After another relaunch, the continue button resumes the saved level.
		Assert.Contains("scene M1_N1_PA", continued.Do("click boutonJouer", "click boutonContinuer", "wait 2", "look"));
	}

	[Fact]
	public void SettingsSaveTheVolumesCycleTheLanguagesAndOpenTheTutorials()
	{
		Play play = new Play();
		// These slider values and the language chosen below are read back after a relaunch.
		play.Do("click boutonReglages", "slide sfxSlider 0.3", "slide musicSlider 0.6");
		Assert.Contains("label languageLabel: English", play.Do("look"));
		Assert.Contains("label languageLabel: Deutsch", play.Do("click languageNextButton", "look"));
		Assert.Contains("label languageLabel: Français", play.Do("click languageNextButton", "look"));
		Assert.Contains("label languageLabel: Deutsch", play.Do("click languagePreviousButton", "look"));

		Play relaunched = play.Relaunch();
		Assert.Contains("LANGUAGE:DE", relaunched.Log);
		relaunched.Do("click boutonReglages");
		Assert.Contains("value = 0.3", relaunched.Do("show sfxSlider"));
		Assert.Contains("value = 0.6", relaunched.Do("show musicSlider"));
		string tutorials = relaunched.Do("click tutorialButton", "look");
		Assert.Contains("button boutonNext", tutorials);
		// The tutorial replaces the settings page, so its language label is gone.
		Assert.DoesNotContain("languageLabel", tutorials);
	}

	[Fact]
	public void TutorialSlidesMoveBetweenTheThreeEntries()
	{
		Play play = new Play();
		string first = play.Do("click boutonReglages", "click tutorialButton", "look");
		Assert.Contains("label tutoTitle: SE DÉPLACER", first);
		// The first slide has no Previous button, and the last slide has no Next button.
		Assert.DoesNotContain("button boutonPrevious", first);
		string second = play.Do("click boutonNext", "look", "show slides", "show gridProgression");
		Assert.Contains("label tutoTitle: RAMASSER", second);
		Assert.Contains("label tutoDescription: Touche un objet", second);
		// On the second slide the slide container targets x = -2600, and in the progress grid the
		// bubble sits under point1.
		Assert.Contains("target = (-2600.0, 0.0, 0.0)", second);
		// Carriage returns are stripped so the check does not depend on the platform's line
		// endings.
		Assert.Contains("child point1\n  child bulle", second.Replace("\r", ""));
		string third = play.Do("click boutonNext", "look");
		Assert.Contains("label tutoTitle: FABRIQUER", third);
		Assert.DoesNotContain("button boutonNext", third);
		Assert.Contains("label tutoTitle: RAMASSER", play.Do("click boutonPrevious", "look"));
		play.Do("click boutonClose");
		Assert.DoesNotContain("tutoTitle", play.Do("look"));
	}

	[Fact]
	public void UniversOpensTheCreditsAndTheLinksWithABlop()
	{
		Play play = new Play();
		play.Do("click boutonUnivers");
		Assert.Contains("[url] http://www.studio.example/", play.Do("click boutonTelvoNia"));
		// The first partner's background is back at scale 1 after its tap.
		Assert.Contains("scale (1.0, 1.0, 1.0)", play.Do("show fondTelvoNia"));
		Assert.Contains("[url] http://www.channel.example/", play.Do("click boutonMonLudo"));
		Assert.Contains("scene Credits", play.Do("click boutonCredits", "look"));
	}

	[Fact]
	public void EndMenuRestartsTheLevelOrGoesOnWithTheOutro()
	{
		Play play = new Play();
		// load Level_completed jumps straight to the end screen once a new game has started.
		play.Do("click boutonJouer", "click boutonNouvellePartie", "wait 2", "load Level_completed");
		// On the end screen, the new-game button restarts the level and loads Salon again, while
		// continue plays the outro video and returns to the splash screen.
		string restart = play.Do("click boutonNouvellePartie", "wait 2", "look");
		Assert.Contains("loading room : Salon", restart);
		Assert.Contains("scene M1_N1_PA", restart);
		string next = play.Do("load Level_completed", "click boutonContinuer", "look");
		Assert.Contains("[video] android_outro_light", next);
		Assert.Contains("scene splashScreen", next);
	}
}
