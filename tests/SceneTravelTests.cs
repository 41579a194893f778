/*
 * Tests for moving between scenes: the act and save menus, TravelToScene with its fade and title
 * card, the end-screen fade, the camera fader, the audio manager's pooling, pausing and tag fades,
 * the pause menu with its notes, and the actor actions that leave or travel. Boot registers the
 * levels and an input manager. With scene set, it also adds a fading camera and the scene
 * managers, and returns the pause menu. Go then creates the game state and runs 0.2 s. Each test
 * shares state, set by Go, and heard, filled by Listen. Saved reloads the save file before reading
 * a var, so its checks are on what was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTravelTests : GameTest
{
	GameStateManager state;
	readonly List<string> heard = new List<string>();

	// The first scene's keepers, the boot path's levels and, with scene, a travelling scene's camera and managers.
	static PauseMenu Boot(bool scene = true)
	{
		Levels.RegisterAll();
		Levels.Root("_InputManager").AddComponent<InputManager>();
		// Menu tests stop here, with no fading camera or scene managers.
		if (!scene) return null;
		Levels.FadingCamera();
		return Levels.SceneManagers();
	}

	void Go()
	{
		state = GameState();
		Host.Run(0.2f);
	}

	/// <summary>
	/// Vars are compared as strings, such as "true", "7" or "0".
	/// </summary>
	string Var(string key) { return state.GetGameVar(key).ToString(); }

	// What the save file holds, read back as the menus read it.
	string Saved(string key)
	{
		SaveGame.LoadOrCreateSaveGame();
		return Var(key);
	}

	void Listen(params string[] names)
	{
		foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n));
	}

	static void Press(string button)
	{
		// Two frames after the click, so that its effect has landed before the caller checks.
		Host.Click(button);
		Host.Step(2);
	}

	/// <summary>
	/// The alpha of the one texture drawn, which is the fade's black. Single throws if none or more
	/// than one is drawn.
	/// </summary>
	static float Black() { return Host.Drawn.Single(d => d.kind == "texture").color.a; }

	static void Menu()
	{
		Host.LoadLevel("ActSelectionScreen");
		Host.Step(2);
	}

	[Fact]
	public void ActMenuStartsRestartsAndQuits()
	{
		Boot(false);
		Go();
		Menu();
		// On a fresh state both acts offer only Start, and the system cursor shows.
		Assert.Equal("Kentucky Route Zero|[Start Act I]|[Start Act II]|[Quit]", Shown());
		Assert.Equal(MouseCursorState.SystemCursor, InputManager.main.CurrentMouseState.CursorState);

		state.SetGameVar("one:act-one-started", "true");
		state.SetGameVar("one:odometer", "7");
		state.SetGameVar("two:act-two-started", "true");
		state.SetGameVar("two:act-two-finished", "true");
		state.Save();
		Menu();
		Assert.Equal("Kentucky Route Zero|[Restart Act I]|[Continue Act I]|[Restart Act II]|[Quit]", Shown());
		Press("Restart Act I");
		Assert.Equal(MouseCursorState.Hide, InputManager.main.CurrentMouseState.CursorState);
		Assert.Equal("0", Saved("one:odometer"));
		Assert.Equal("false", Var("one:act-one-started"));
		Assert.Equal("true", Var("two:act-two-started"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GasStation", 10));

		Menu();
		Press("Quit");
		Assert.True(Host.QuitRequested);
	}

	[Theory]
	[InlineData("Overworld", "Overworld")]
	[InlineData("Hotmk", "TitleScene")]
	public void ActMenuContinuesAtTheSavedScene(string saved, string loads)
	{
		Boot(false);
		Go();
		state.SetGameVar("one:act-one-started", "true");
		state.SetGameVar("one:current-scene-name", saved);
		state.Save();
		Menu();
		Press("Continue Act I");
		Host.Run(2.1f);
		// A saved Overworld is loaded directly after 2.1 s. A saved Hotmk goes through TitleScene
		// first and arrives later.
		Assert.Equal(loads, Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == saved, 10));
	}

	[Fact]
	public void SaveMenuRestartsContinuesAndQuits()
	{
		Host.RegisterLevel("SaveMenu", () =>
		{
			Levels.FadingCamera();
			Levels.SceneManagers();
			Levels.Root("Menu").AddComponent<InitialSaveGameSelection>();
			Levels.Wake();
		});
		Boot(false);
		Go();
		// The save menu reads unprefixed keys, unlike the act menu.
		state.SetGameVar("current-scene-name", "Overworld");
		state.SetGameVar("odometer", "7");
		state.Save();
		Host.LoadLevel("SaveMenu");
		Host.Step();
		Assert.Equal("[Continue game]|[Restart Act I]|[Quit]", Shown());
		Press("Restart Act I");
		Assert.Equal("0", Saved("odometer"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GasStation", 10));

		state.SetGameVar("current-scene-name", "Overworld");
		state.Save();
		Host.LoadLevel("SaveMenu");
		Press("Continue game");
		Host.Run(2.1f);
		Assert.Equal("Overworld", Application.loadedLevelName);

		Host.LoadLevel("SaveMenu");
		Press("Quit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TravelFadesThenShowsTheTitleCard()
	{
		Boot();
		Go();
		// An unknown scene throws, and no scene name is queued.
		Assert.Throws<Exception>(() => SceneChangeManager.main.TravelToScene("Nowhere", false));
		Assert.Equal("", GlobalPersistentState.Get().sceneNameToLoad);

		SceneChangeManager.main.TravelToScene("Hotmk");
		Host.Step();
		Assert.Equal(1, Black());
		// The scene number goes from 1 to 2, and the destination is saved as the current scene at
		// once.
		Assert.Equal("2", Var("scene-number"));
		Assert.Equal("Hotmk", Saved("current-scene-name"));
		Host.Run(1.9f);
		// Running totals: nothing has loaded at 1.9 s, TitleScene is loaded by 2.9 s, the card
		// shows at 3.1 s, it has cleared by 7.1 s, and Hotmk is loaded by 8.1 s.
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("SCENE 2|HOTMK", Shown());
		Host.Run(4f);
		Assert.Equal("", Shown());
		Host.Run(1f);
		Assert.Equal("Hotmk", Application.loadedLevelName);
	}

	[Fact]
	public void EndScreenLoadsAfterTwelveSeconds()
	{
		Boot();
		Go();
		SceneChangeManager.main.LoadEndScreen();
		Host.Run(5.5f);
		// At 5.5 s the listener is at half volume under full black. It is silent at 8.1 s, nothing
		// has loaded at 11.9 s, and EndScene is loaded at 12.1 s.
		Assert.Equal(0.5f, AudioListener.volume, 1);
		Assert.Equal(1, Black());
		Host.Run(2.6f);
		Assert.Equal(0, AudioListener.volume);
		Host.Run(3.8f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("EndScene", Application.loadedLevelName);
	}

	[Fact]
	public void FaderDrawsItsAlpha()
	{
		CameraFader fader = Levels.FadingCamera();
		Levels.Wake();
		fader.StartCoroutine(fader.FadeIn(1));
		Host.Run(0.9f);
		// The fade-in still draws full black at 0.9 s and draws none at 1.1 s. A fade-out is black
		// from its first frame.
		Assert.Equal(1, Black());
		Host.Run(0.2f);
		Assert.Equal(0, Black());
		fader.StartCoroutine(fader.FadeOut(1));
		Host.Step();
		Assert.Equal(1, Black());
	}

	[Fact]
	public void AudioPoolsSoundsAndPausesThem()
	{
		GameObject player = Levels.Root("Player");
		// The player is tagged before Boot, and its position is what the listener follows below.
		player.tag = "Player";
		Boot();
		GameSettings.main.volume = 0.5f;
		Go();
		// The saved volume setting of 0.5 becomes the listener volume.
		Assert.Equal(0.5f, AudioListener.volume);

		AudioClip clip = Host.CreateAudioClip("clip", 1);
		PlayingSound once = AudioManager.PlayClip(clip, false, 0.8f);
		PlayingSound looped = AudioManager.PlayClip(clip, true, 0.6f);
		Assert.NotSame(once.source, looped.source);
		Host.Run(1.1f);
		Assert.False(once.source.isPlaying);
		Assert.True(looped.source.isPlaying);
		PlayingSound again = AudioManager.PlayClip(clip, false, 1);
		// A sound that is still playing gets its own source. Once the one-second clip has ended,
		// the next play reuses its source.
		Assert.Same(once.source, again.source);
		AudioManager.StopSound(looped);
		Assert.False(looped.source.isPlaying);

		float at = again.source.time;
		EventManager.TriggerEvent("pause");
		Host.Run(0.5f);
		Assert.False(again.source.isPlaying);
		// Pausing stops the source without moving its time, so unpausing resumes from the same
		// point.
		Assert.Equal(at, again.source.time);
		EventManager.TriggerEvent("unpause");
		Assert.True(again.source.isPlaying);

		player.transform.position = new Vector3(1, 2, 3);
		Camera.main.transform.rotation = Quaternion.Euler(30, 45, 0);
		Host.Step();
		Transform listener = AudioManager.instance.audioListener.transform;
		Assert.Equal(player.transform.position, listener.position);
		// One frame later the listener has the player's position and the camera's facing.
		Assert.True(Vector3.Distance(Camera.main.transform.forward, listener.forward) < 1e-4f);
	}

	[Fact]
	public void AudioFadesByTagAndTheListener()
	{
		Boot();
		GameObject radio = Levels.Root("Radio");
		LocalSound local = radio.AddComponent<LocalSound>();
		local.tags.Add("ambient");
		radio.audio.volume = 0.4f;
		Go();
		PlayingSound other = AudioManager.PlayClip(Host.CreateAudioClip("clip", 9), false, 1);

		AudioManager.FadeOutTag("ambient", 1);
		Host.Run(0.5f);
		// A one-second fade of the 0.4 radio is at 0.2 halfway and 0 at the end. Fading in
		// restores 0.4.
		Assert.Equal(0.2f, radio.audio.volume, 1);
		Host.Run(0.6f);
		Assert.Equal(0, radio.audio.volume);
		AudioManager.FadeInTag("ambient", 1);
		Host.Run(1.1f);
		Assert.Equal(0.4f, radio.audio.volume, 3);
		AudioManager.FadeTagToTarget("ambient", 0.5f, 0.1f);
		AudioManager.FadeOutTag("ambient", 0.5f, invert: true);
		Host.Run(0.6f);
		Assert.Equal(0.1f, radio.audio.volume, 3);
		// After both calls the tagged radio is at 0.1, and the untagged sound has dropped from 1
		// to 0, which only the inverted fade could have done.
		Assert.Equal(0, other.source.volume);
		AudioManager.SetTagVolume("ambient", 0.3f);
		// SetTagVolume applies at once, with no time run.
		Assert.Equal(0.3f, radio.audio.volume);

		AudioManager.instance.StartCoroutine(AudioManager.FadeOutListener(1));
		Host.Run(0.5f);
		// The listener fades over one second: 0.5 halfway, 0 at the end, then back to 1.
		Assert.Equal(0.5f, AudioListener.volume, 1);
		Host.Run(0.6f);
		Assert.Equal(0, AudioListener.volume);
		AudioManager.instance.StartCoroutine(AudioManager.FadeInListener(1));
		Host.Run(1.1f);
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void EscapePausesWithTheMenuAndNotes()
	{
		PauseMenu pause = Boot();
		Go();
		Listen("pause", "unpause");
		// The cursor the pause menu restores is set to the game cursor, to show the switch in both
		// directions.
		pause.defaultCursorState = InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Host.Tap(KeyCode.Escape);
		Assert.True(pause.isPaused);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(MouseCursorState.SystemCursor, InputManager.main.CurrentMouseState.CursorState);
		Assert.Equal("Paused|[Resume]|[Notes]|[Quit]", Shown());
		Host.Tap(KeyCode.Escape);
		Assert.False(pause.isPaused);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(MouseCursorState.GameCursor, InputManager.main.CurrentMouseState.CursorState);
		Assert.Equal("", Shown());
		Assert.Equal(new[] { "pause", "unpause" }, heard);

		pause.canPause = false;
		Host.Tap(KeyCode.Escape);
		// With canPause off, Escape no longer pauses.
		Assert.False(pause.isPaused);

		state.SetGameVar("conway-limp", "true");
		state.SetGameVar("elkhorn-mine-heard-about-archivists", "true");
		pause.ShowNotes();
		Host.Step();
		// Each note is shown for a game var that is set to true.
		Assert.Equal("Notes|Conway's leg is hurt. He walks with a limp.|Someone at the Elkhorn Mine spoke of archivists.|[Back]", Shown());
		Press("Back");
		Press("Quit");
		Assert.False(pause.isPaused);
		Assert.False(pause.enabled);
		Assert.Equal(MouseCursorState.Hide, InputManager.main.CurrentMouseState.CursorState);
		Host.Run(11.8f);
		// After Quit, the quit request comes between 11.8 s and 12.1 s.
		Assert.False(Host.QuitRequested);
		Host.Run(0.3f);
		Assert.True(Host.QuitRequested);
	}

	[Theory]
	[InlineData(typeof(SwitchToOverworldAction), "Overworld", "gas-station")]
	[InlineData(typeof(SwitchToUnderworldAction), "Underworld", "")]
	public void LeavingTheAreaLoadsTheMap(Type type, string map, string location)
	{
		Boot();
		Actor road = Levels.Root("Road").AddComponent<Actor>();
		ActorAction leave = (ActorAction)road.gameObject.AddComponent(type);
		leave.action = "leave";
		leave.movePlayer = false;
		// Sets the named field on the action by name.
		Set(leave, "leavingAreaFlagName", "shannon-companion");
		if (leave is SwitchToOverworldAction o) o.currentOverworldLocationName = "gas-station";
		Go();
		Listen("leaving-area");
		road.Trigger("leave");
		Host.Run(1.1f);
		Assert.Equal(new[] { "leaving-area" }, heard);
		Assert.Equal("true", Var("shannon-companion"));
		// The overworld action writes its location name. The underworld action leaves the var
		// empty.
		Assert.Equal(location, Var("overworld-location"));
		Assert.Equal(map, Saved("current-scene-name"));
		Host.Run(2f);
		// The map is saved at once and loaded by 3.1 s.
		Assert.Equal(map, Application.loadedLevelName);
	}

	[Fact]
	public void TravelFromAnObjectWithItsFlags()
	{
		Boot();
		Actor door = Levels.Root("Door").AddComponent<Actor>();
		TravelToSceneAction travel = door.gameObject.AddComponent<TravelToSceneAction>();
		travel.action = "enter";
		travel.movePlayer = false;
		travel.destinationSceneName = "Storage";
		travel.showTitles = travel.incrementSceneNumber = travel.saveSceneName = false;
		Go();
		door.Trigger("enter");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "TitleScene", 4));
		Host.Step();
		Assert.Equal("Storage", Application.loadedLevelName);
		// With every flag off, the trip still goes through TitleScene, but the scene number stays
		// 1 and the saved scene stays GasStation.
		Assert.Equal("1", Var("scene-number"));
		Assert.Equal("GasStation", Saved("current-scene-name"));
	}
}
