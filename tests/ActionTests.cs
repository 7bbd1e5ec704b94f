/*
 * Drives the game through Play command scripts and checks the scene manager actions, live level
 * progress against its snapshot, the loading transition, camera follow, the sprite fill timer, the
 * flickering screen, the loading dots and the video players. Each test starts its own Play, or a
 * level through Plays.InLevel, then checks the text its commands return or scene objects found by
 * name.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>PlayMaker actions, the loading transition, videos and the small visuals.</summary>
public class ActionTests
{
	[Fact]
	public void SceneManagerActionsAnswerFromTheConfiguration()
	{
		Play play = new Play();
		// Until SMInitializeSceneManager runs, every query fails, so each later action depends on
		// that call coming first.
		Assert.Contains("Scene manager is not initialized.", play.DoExpectingError("action SMGetFirstLevelName"));
		play.Do("action SMInitializeSceneManager");
		string[][] answers =
		{
			new[] { "SMGetFirstLevelName", "storeResult = \"M1_N1_PA\"" },
			new[] { "SMGetFirstGroupName", "storeResult = \"M1\"" },
			new[] { "SMGetFirstScreenName", "storeResult = \"splashScreen\"" },
			new[] { "SMGetFirstScreenAfterGroupName", "storeResult = \"Level_completed\"" },
			new[] { "SMGetFirstScreenAfterLastLevelName", "storeResult = \"Level_completed\"" },
			new[] { "SMGetActionAfterGroup", "storeResult = \"LoadScreen\"" },
			new[] { "SMGetDefaultTransition", "storeResult = \"Transitions/SMLoadingTransition\"" },
			new[] { "SMGetCurrentSceneName", "storeResult = \"splashScreen\"" },
			new[] { "SMGetGroupOfLevel levelName=M1_N2_PA", "storeResult = \"M1\"" },
			new[] { "SMGetFirstLevelInGroupName groupName=M1", "storeResult = \"M1_N1_PA\"" },
			new[] { "SMGetNextLevelAfterName levelName=M1_N1_PA", "storeResult = \"M1_N2_PA\"" },
			new[] { "SMGetNextLevelInGroupAfterName groupName=M1 levelName=M1_N1_PA", "storeResult = \"M1_N2_PA\"" },
			new[] { "SMGetNextLevelInGroupAfterName groupName=M1 levelName=M1_N2_PA", "storeResult = null" },
			new[] { "SMGetNextGroupAfterName groupName=M1", "storeResult = null" },
			new[] { "SMHasPlayed", "storeResult = False" },
		};
		// Each answer is matched only as a substring of the command output, here the storeResult
		// assignment the action prints.
		foreach (string[] answer in answers)
		{
			Assert.Contains(answer[1], play.Do("action " + answer[0]));
		}
		// An unknown group throws, unlike the known last group M1, which answers null.
		Assert.Contains("ArgumentException: Group M9 is not known", play.DoExpectingError("action SMGetNextGroupAfterName groupName=M9"));
		// useSnapshot requires an earlier SMTakeLevelProgressSnapshot, and this Play never took
		// one.
		Assert.Contains("You must take a level progress snapshot", play.DoExpectingError("action SMHasPlayed useSnapshot=true"));
	}

	[Fact]
	public void ProgressActionsReadTheLiveProgressOrTheSnapshot()
	{
		Play play = new Play();
		// The snapshot is taken before the new game starts, so with useSnapshot the answers still
		// show nothing played while the live progress shows M1 visited.
		play.Do("action SMInitializeSceneManager", "action SMTakeLevelProgressSnapshot", "click boutonJouer", "click boutonNouvellePartie", "wait 2");
		Assert.Contains("storeResult = True", play.Do("action SMHasPlayed"));
		Assert.Contains("storeResult = False", play.Do("action SMHasPlayed useSnapshot=true"));
		Assert.Contains("storeResult = \"Visited\"", play.Do("action SMHasPlayedGroup groupName=M1"));
		Assert.Contains("storeResult = \"New\"", play.Do("action SMHasPlayedGroup groupName=M1 useSnapshot=true"));
		Assert.Contains("storeResult = \"M1_N1_PA\"", play.Do("action SMGetCurrentPlayedLevelName"));
		// The second snapshot is taken while still in M1_N1_PA. After the clicks move play on to
		// M1_N2_PA, the snapshot still reports the earlier level as current.
		play.Do("action SMTakeLevelProgressSnapshot", "click continueButton", "click continueButton", "click lampe", "wait 3");
		Assert.Contains("storeResult = \"M1_N1_PA\"", play.Do("action SMGetLastPlayedLevelName"));
		Assert.Contains("storeResult = \"M1_N2_PA\"", play.Do("action SMGetCurrentPlayedLevelName"));
		Assert.Contains("storeResult = \"M1_N1_PA\"", play.Do("action SMGetCurrentPlayedLevelName useSnapshot=true"));
	}

	[Fact]
	public void LoadingTransitionFollowsTheLoadThenGoes()
	{
		new Play();
		GameEnvironment.Instance.SceneManager.LoadScreen("Credits");
		Engine.Frame();
		SMLoadingTransition transition = Object.FindObjectOfType<SMLoadingTransition>();
		// The progress fields are private, so they are read by reflection. The loop keeps the
		// highest progress seen each frame until loadingFinished turns true or the transition
		// object is gone.
		FieldInfo progress = typeof(SMLoadingTransition).GetField("loadingProgress", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo finished = typeof(SMLoadingTransition).GetField("loadingFinished", BindingFlags.NonPublic | BindingFlags.Instance);
		float seen = 0f;
		while (transition != null && !(bool)finished.GetValue(transition))
		{
			seen = Mathf.Max(seen, (float)progress.GetValue(transition));
			Engine.Frame();
		}
		// A short extra run gives the transition time to remove itself once the load is done.
		Engine.Run(0.1f);
		// A peak between 0.3 and 0.9 shows that progress was reported partway through the load,
		// not only at its end.
		Assert.InRange(seen, 0.3f, 0.9f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<SMLoadingTransition>());
	}

	[Fact]
	public void CameraFollowMovesTheCameraTowardTheTargetOnlyWhenAsked()
	{
		Play play = Plays.InLevel();
		Transform camera = GameHost.Find("MainCamera").transform;
		Vector3 before = camera.position;
		// With needUpdate=false the action leaves the camera exactly where it was.
		play.Do("action CameraFollow cameraThatFollows=MainCamera targetToFollow=Angelo needUpdate=false");
		Assert.Equal(before, camera.position);
		play.Do("action CameraFollow cameraThatFollows=MainCamera targetToFollow=Angelo needUpdate=true");
		// Angelo stands at (0, 0, 3): the camera closes on (0, 3, 0), z clamped to 0 from 3 + 3.
		Assert.InRange(camera.position.z, -0.5f, 0f);
		Assert.InRange(camera.position.y, 2.9f, 3.1f);
		Assert.NotEqual(before, camera.position);
	}

	[Fact]
	public void SpriteFillDrainsThenTellsItsStateMachine()
	{
		Play play = Plays.InLevel();
		UISprite fill = Plays.Get<UISprite>("AstucesFillSprite");
		play.Do("send AstucesFillSprite startTimer 2");
		// Right after startTimer 2 the fill is expected near half with the machine still waiting.
		// The 1.1 extra seconds drain it to zero and move the machine to timer complete.
		Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
		Assert.Equal("waiting", Plays.Get<PlayMakerFSM>("AstucesFillSprite").ActiveStateName);
		play.Do("wait 1.1");
		Assert.Equal(0f, fill.fillAmount);
		Assert.Equal("timer complete", Plays.Get<PlayMakerFSM>("AstucesFillSprite").ActiveStateName);
	}

	[Fact]
	public void SmallVisualsFlickerCountAndShout()
	{
		Play play = Plays.InLevel();
		Material screen = Plays.Get<Renderer>("tele").material;
		Color first = screen.color;
		// After 0.1 s the tele material must have changed to a grey, with equal r, g and b,
		// between 0.5 and 0.65.
		Engine.Run(0.1f);
		Assert.NotEqual(first, screen.color);
		Assert.Equal(screen.color.r, screen.color.g);
		Assert.Equal(screen.color.r, screen.color.b);
		Assert.InRange(screen.color.r, 0.5f, 0.65f);

		UILabel dots = Plays.Get<UILabel>("loadingLabel");
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		// 45 frames are enough for the label to cycle through all three dot counts. The sorted set
		// ignores both order and repeats.
		for (int i = 0; i < 45; i++)
		{
			Engine.Frame();
			seen.Add(dots.text);
		}
		Assert.Equal(new[] { ".", "..", "..." }, new System.Collections.Generic.SortedSet<string>(seen));

		Assert.Contains("label GameTitle: LA MAISON DES ENFANTS", new Play().Do("look"));
	}

	[Fact]
	public void VideosGoThroughThePlayers()
	{
		Play play = new Play();
		// InOrder requires the intro video line before its completion message.
		string intro = play.Do("click boutonJouer", "click boutonNouvellePartie");
		LevelTests.InOrder(intro, "[video] android_intro_va_light", "Video playback complete");
		string screen = play.Do("load VideoTest", "look");
		LevelTests.InOrder(screen, "gui field http://media-host.example/Video/MP4_SHD.mp4", "gui button next video", "gui button load");
		// Two next-video clicks step from the shown url to the SD one, and one more click steps to
		// HD.
		Assert.Contains("[movie] http://www.media-host.example/Video/MP4_SD.mp4", play.Do("click next video", "click next video", "click load"));
		Assert.Contains("[movie] http://www.media-host.example/Video/MP4_HD.mp4", play.Do("click next video", "click load"));
		// With no urls, next video keeps the url shown.
		Plays.Get<VideoPlayer>("VideoPlayer").urls = new string[0];
		Assert.Contains("[movie] http://www.media-host.example/Video/MP4_HD.mp4", play.Do("click next video", "click load"));
	}
}
