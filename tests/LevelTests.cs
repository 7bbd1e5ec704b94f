/*
 * Checks level loading, room changes through portals, pause, restart, level end, and room and
 * portal rules at their edges, mostly by matching ordered fragments of the log text that Play.Do
 * returns. InOrder is the shared check: each expected line must appear after the end of the
 * previous match, so a test fails both when a step is missing and when steps come in another
 * order. Some tests start from the splash menu with a new Play and others from Plays.InLevel.
 * State is then read from PlayerPrefs, the World singleton and named scene objects.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A level loads, its rooms and portals work, and it ends, restarts or moves on.</summary>
public class LevelTests
{
	/// <summary>
	/// Searches ordinally from the end of the previous match: with log "a b a", lines "b", "a" pass
	/// (b at 2, then a at 4), while log "b a" with lines "a", "b" fails because no b follows
	/// position 3. With no lines it passes, and an empty line matches at the cursor.
	/// </summary>
	public static void InOrder(string log, params string[] lines)
	{
		int at = 0;
		foreach (string line in lines)
		{
			int found = log.IndexOf(line, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing, or out of order: " + line);
			// Moving past the whole match keeps one stretch of log from satisfying two expected
			// lines.
			at = found + line.Length;
		}
	}

	[Fact]
	public void LevelLoadsItsRoomsOneAfterTheOtherAndShowsThePlayersRoom()
	{
		Play play = new Play();
		string log = play.Do("click boutonJouer", "click boutonNouvellePartie", "wait 3");
		// Each room is found, loaded and registered before the next one starts, and the world
		// starts only after both rooms.
		InOrder(log, "found room to register : Salon", "loading room : Salon", "registerRoom (Salon)",
			"found room to register : Cuisine", "loading room : Cuisine", "registerRoom (Cuisine)",
			"all objects loaded, starting world", ">>> Angelo a une room de départ.", "ROOM CHANGE : Salon", "ShowCinematics");
		// A new game is recorded in PlayerPrefs as the in-progress flag, the level and its group.
		Assert.Equal(1, PlayerPrefs.GetInt("gameInProgress", 0));
		Assert.Equal("M1_N1_PA", PlayerPrefs.GetString("currentLevelID", ""));
		Assert.Equal("M1", PlayerPrefs.GetString("currentGroupID", ""));
		World world = World.GetInstance();
		// Both progress ratios reach exactly 1 once loading is done.
		Assert.Equal(1f, world.loadingRatio);
		Assert.Equal(1f, world.totalFilesProgress);
		NavMeshPortal toKitchen = Plays.Get<NavMeshPortal>("porteCuisine");
		// Portals are linked both ways: the kitchen door targets porteSalon, and porteSalon
		// targets that same door object back.
		Assert.Equal("porteSalon", toKitchen.targetPortal.portalName);
		Assert.Same(toKitchen, toKitchen.targetPortal.targetPortal);
		Assert.Equal("Salon", Plays.Get<GameAvatar>("Victor").currentRoom.roomName);
		Assert.Equal("Cuisine", Plays.Get<GameAvatar>("Papi").currentRoom.roomName);
		// Only the room on screen keeps its light on, and the far side's door renderer is off.
		Assert.True(GameHost.Find("Salon/light").GetComponent<Light>().enabled);
		Assert.False(GameHost.Find("Cuisine/light").GetComponent<Light>().enabled);
		Assert.False(Plays.Get<Renderer>("porteSalon").enabled);
		Assert.Equal("Salon", world.currentRoom.roomName);
	}

	[Fact]
	public void PortalRefusesAClosedRoomThenTakesThePlayerThereAndBack()
	{
		Play play = Plays.InLevel();
		string refused = play.Do("click porteCuisine", "wait 2", "look");
		// The kitchen starts closed, so Angelo walks to the door, enters and is refused with the
		// closed label, and stays in Salon.
		InOrder(refused, "Angelo marche vers le portail porteCuisine", "enter portal", "can't traverse portal", "label alertLabel: C'est fermé");
		Assert.Equal("Salon", Plays.Get<GameAvatar>("Angelo").currentRoom.roomName);

		// Picking up the stick opens the kitchen, as the isOff check then shows.
		play.Do("click baton", "wait 2", "click continueButton");
		Assert.False(World.GetInstance().getRoomByName("Cuisine").isOff);
		string crossing = play.Do("click porteCuisine", "wait 3");
		InOrder(crossing, "enter portal", "Traversing portal", "fade out", "ROOM CHANGE : Cuisine", "fade in");
		GameAvatar angelo = Plays.Get<GameAvatar>("Angelo");
		Assert.Equal("Cuisine", angelo.currentRoom.roomName);
		// Crossing puts Angelo exactly at the far portal's position, and the light of the room
		// left behind goes off.
		Assert.Equal(GameHost.Find("porteSalon").transform.position, angelo.transform.position);
		Assert.False(GameHost.Find("Salon/light").GetComponent<Light>().enabled);
		Assert.Contains("ROOM CHANGE : Salon", play.Do("click porteSalon", "wait 3"));
		Assert.Equal("Salon", angelo.currentRoom.roomName);
	}

	[Fact]
	public void HiddenRoomsObjectsAndMarkersCanNotBeTouched()
	{
		Play play = Plays.InLevel();
		// The marker's name is read at runtime because the test taps it by that name.
		string marker = Plays.Get<NavMeshPortal>("porteSalon").indication.name;
		string hidden = play.Do("click " + marker, "click porteSalon");
		// From the living room neither the kitchen side door nor its marker can be touched, and a
		// refused touch plays no sound and starts no walk.
		InOrder(hidden, "nothing that can be touched is named " + marker, "nothing that can be touched is named porteSalon");
		Assert.DoesNotContain("[audio]", hidden);
		Assert.DoesNotContain("marche vers", hidden);

		Plays.WalkIntoTheKitchen(play);
		// Once in the kitchen, the same marker sends Angelo to the door and plays the marker
		// sound.
		InOrder(play.Do("click " + marker), "Angelo marche vers le portail porteSalon", "[audio] onIndicationClic");
	}

	[Fact]
	public void MusicStartsWithTheIntroAtTheMusicVolumeAndStopsOnRestart()
	{
		Play play = new Play();
		// The music volume set to 0.3 in the settings is the volume the level's music starts at.
		play.Do("click boutonReglages", "slide musicSlider 0.3", "load NewGame");
		InOrder(play.Do("click boutonNouvellePartie", "wait 3"), "[audio] musiqueMaison volume 0.3", "ShowCinematics");
		string restart = play.Do("click continueButton", "click continueButton", "click boutonPause", "click boutonRecommencer", "wait 3");
		// On restart the music drops to 0 before the room change and returns to 0.3 after it.
		InOrder(restart, "RELOAD CURRENT LEVEL", "[audio] musiqueMaison volume 0", "ROOM CHANGE : Salon", "[audio] musiqueMaison volume 0.3");
	}

	[Fact]
	public void EveryPortalItemAndDropZoneHasOneMarkerShownOnlyInTheRoomOnScreen()
	{
		Play play = Plays.InLevel();
		NGUIInteractiveItemIndication[] markers = GameHost.Find("indications").GetComponentsInChildren<NGUIInteractiveItemIndication>();
		// Seven markers in all, each linked to its own object: the kitchen door's marker is the
		// one whose portal is porteCuisine, and only one marker has a zone, the lock.
		Assert.Equal(7, markers.Length);
		Assert.Same(markers.Single(m => m.portal != null && m.portal.portalName == "porteCuisine"), Plays.Get<NavMeshPortal>("porteCuisine").indication);
		Assert.Same(Plays.Get<DropZone>("serrure"), markers.Single(m => m.zone != null).zone);
		float ficelle = Plays.Get<PickObject>("ficelle").indication.sprites[0].alpha;
		// The string's marker is partly faded, strictly between 0.01 and 0.99, while the door on
		// screen is at 1 and the hidden door and the kitchen lock are at 0.
		Assert.InRange(ficelle, 0.01f, 0.99f);
		Assert.Equal(1f, Plays.Get<NavMeshPortal>("porteCuisine").indication.sprites[0].alpha);
		Assert.Equal(0f, Plays.Get<NavMeshPortal>("porteSalon").indication.sprites[0].alpha);
		Assert.Equal(0f, Plays.Get<DropZone>("serrure").indication.sprites[0].alpha);
		// Only the visibility layers hide a marker: an item between it and the camera does not.
		GameHost.Find("bouton").transform.position = new Vector3(0.5f, 1.5f, -3.75f);
		play.Do("wait 1");
		// Exact equality after a one-second wait: putting the button in front changed nothing.
		Assert.Equal(ficelle, Plays.Get<PickObject>("ficelle").indication.sprites[0].alpha);

		// Tapping the marker picks up its item and plays the marker sound.
		string picked = play.Do("click " + Plays.Get<PickObject>("ficelle").indication.name);
		Assert.Contains("pick ficelle", picked);
		Assert.Contains("[audio] onIndicationClic", picked);
	}

	[Fact]
	public void PauseMenuFreezesResumesAndRestartsWithTheRoomsKept()
	{
		Play play = Plays.InLevel();
		string paused = play.Do("click boutonPause", "look");
		// Pausing sets timeScale to 0, and resuming sets it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("button boutonReprendre", paused);
		Assert.Contains("label levelObjective: Help Grandpa find his walking stick", paused);
		Assert.DoesNotContain("i_0_item_ficelle", paused);
		play.Do("click boutonReprendre");
		Assert.Equal(1f, Time.timeScale);

		// The settings page opened from pause closes again through its own back button.
		play.Do("click boutonPause", "slide musicSlider 0.2", "click boutonReglages");
		Assert.Contains("button menuReglagesBoutonRetours", play.Do("look"));
		play.Do("click menuReglagesBoutonRetours");
		Assert.DoesNotContain("menuReglagesBoutonRetours", play.Do("look"));

		string restart = play.Do("click boutonRecommencer", "wait 3");
		// A restart saves the level, carries Salon over and reinitialises it, and loads no rooms
		// again, which the absent loading line confirms.
		InOrder(restart, "SAVING LEVEL ELEMENTS", "RELOAD CURRENT LEVEL", "Salon transfer success", "reinit room : Salon", "all objects loaded, starting world", "ROOM CHANGE : Salon");
		Assert.DoesNotContain("loading room", restart);
		Assert.Equal(1f, Time.timeScale);
		// Leaving through the pause menu's back button returns to the splash screen with timeScale
		// at 1.
		Assert.Contains("scene splashScreen", play.Do("click continueButton", "click continueButton", "click boutonPause", "click boutonRetours", "look"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuestSuccessEndsTheLevelAndFailureMovesToTheNextLevel()
	{
		Play play = Plays.InLevel();
		// The full solution: craft canne from ficelle and baton, cross to the kitchen, give canne
		// to Papi, answer the conversation, then drop cle on serrure.
		play.Do("click ficelle", "click baton", "wait 2", "click continueButton", "click inventoryButton", "drag ficelle2D baton2D", "wait 3",
			"click porteCuisine", "wait 3", "drag canne2D Papi", "wait 2", "click continueButton", "click response1", "click continueButton", "wait 2");
		string success = play.Do("drag cle2D serrure", "wait 2", "look");
		InOrder(success, "LEVELPROGRESS : Success", "LOADING VICTORY SCREEN", "scene Level_completed");
		// Success clears the in-progress flag; the default of 1 makes a missing key fail this
		// check.
		Assert.Equal(0, PlayerPrefs.GetInt("gameInProgress", 1));

		Play failure = Plays.InLevel();
		// Picking up lampe fails the quest, which saves, loads the next level and carries Salon
		// over without loading rooms again.
		string next = failure.Do("click lampe", "wait 3", "look");
		InOrder(next, "LEVELPROGRESS : Failure", "SAVING LEVEL ELEMENTS", "LOADING NEXT LEVEL", "Salon transfer success", "scene M1_N2_PA", "label subtitleLine: Nouvelle journée");
		Assert.DoesNotContain("loading room", next);
	}

	[Fact]
	public void RoomAndPortalRulesHoldAtTheEdges()
	{
		Plays.InLevel();
		World world = World.GetInstance();
		NavMeshPortal portal = Plays.Get<NavMeshPortal>("porteCuisine");
		// Both a bare and a #-prefixed porteSalon name make getTargetPortal return null; the
		// original name is then put back so the later steps still have a working link.
		string target = portal.targetPortalName;
		portal.targetPortalName = "porteSalon";
		Assert.Null(world.getTargetPortal(portal));
		portal.targetPortalName = "#porteSalon";
		Assert.Null(world.getTargetPortal(portal));
		portal.targetPortalName = target;

		// An avatar outside every room is taken out of the scene and hidden.
		GameAvatar lola = Plays.Get<GameAvatar>("Lola");
		// With currentRoom cleared and Lola moved far off, findStartingRoom finds no room for her.
		lola.currentRoom = null;
		lola.transform.position = new Vector3(100f, 0f, 0f);
		world.findStartingRoom(lola);
		Assert.False(lola.isInScene);
		Assert.False(lola.GetComponent<Renderer>().enabled);

		// A room missing from the database counts as on, with no message.
		GameRoom salon = world.getRoomByName("Salon");
		salon.roomName = "Grenier";
		Assert.False(salon.isOff);
		Assert.Equal(string.Empty, salon.OffMessage);
		salon.roomName = "Salon";

		// A portal whose far side is being crossed refuses the next avatar.
		PixelCrushers.DialogueSystem.DialogueLua.SetLocationField("Cuisine", "TurnOff", false);
		portal.targetPortal.isTraversing = true;
		GameAvatar angelo = Plays.Get<GameAvatar>("Angelo");
		portal.enter(angelo);
		// After enter, isTraversing is false and Angelo is still in Salon.
		Assert.False(portal.isTraversing);
		Assert.Equal("Salon", angelo.currentRoom.roomName);
	}
}
