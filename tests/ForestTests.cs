/*
 * Checks forest and kitchen components one at a time. Each test creates bare roots with Add or
 * Rendered, sets the fields the component needs, wakes them with Go and then advances Host time,
 * firing events or typing console input where needed. Asserts read transforms, shader globals and
 * material values, audio volumes and pans, active flags, loaded level names and the heard list,
 * which Listen fills in firing order. Forest builds the parallax root for the two camera tests and
 * Walk builds the player, musicians and loops for the music tests. Character, Talk and Converse
 * build and step through the kitchen's characters and conversations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class ForestTests : GameTest
{
	/// <summary>
	/// Event names appended by Listen in firing order.
	/// </summary>
	readonly List<string> heard = new List<string>();

	static T Add<T>(string name) where T : Component { return Levels.Root(name).AddComponent<T>(); }

	// A root (or a child of parent) with a renderer.
	static Transform Rendered(string name, GameObject parent = null)
	{
		// The returned transform is the one carrying the new MeshRenderer, so callers can reach
		// its renderer or add components beside it.
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		return go.AddComponent<MeshRenderer>().transform;
	}

	/// <summary>
	/// The single step after waking advances Time.time by one frame, e.g. to 0.5 when FrameTime is
	/// 0.5.
	/// </summary>
	static void Go() { Levels.Wake(); Host.Step(); }

	static void Fire(params string[] events) { foreach (string e in events) EventManager.TriggerEvent(e); }

	void Listen(params string[] names) { foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n)); }

	/// <summary>
	/// Last with a predicate throws when nothing matches, so a loop that is not playing fails the
	/// test at this call.
	/// </summary>
	static AudioSource Playing(string clip)
	{
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Last(s => s.clip.name == clip && s.isPlaying);
	}

	static Transform Forest()
	{
		var forest = Add<ForestParallax>("Forest");
		// The forest moves half as far as the camera on x; for example, camera x 8 puts it at x 4.
		forest.factor = 0.5f;
		return forest.transform;
	}

	[Fact]
	public void BackdropDriftsTurnsSwaysAndFollowsTheCamera()
	{
		var cam = Levels.MainCamera();
		var clouds = Add<ForestClouds>("Clouds").transform;
		var moon = Add<ForestMoon>("Moon").transform;
		clouds.GetComponent<ForestClouds>().speed = 3;
		Add<ForestTrees>("Trees").timeScale = 1;
		var forest = Forest();
		forest.position = new Vector3(0, 2, 30);
		// With half-second frames, Go's step brings time to 0.5 and Run(9.5) to exactly 10.
		Host.FrameTime = 0.5f;
		Go();
		Host.Run(9.5f);
		Equal(10, Time.time);
		// At 10 s the clouds, at speed 3, are at x 30. The moon is turned -50 degrees and scaled 1
		// + 0.25(1 + cos 0.5), and the trees' shader time lies between a quarter of the run and
		// the whole of it.
		Equal(30, clouds.localPosition.x, 4);
		True(Quaternion.Angle(Quaternion.Euler(0, -50, 0), moon.localRotation) < 0.01f);
		Equal(Vector3.one * (1 + 0.25f * (1 + Mathf.Cos(0.5f))), moon.localScale);
		InRange(Host.GlobalFloat("_ForestTreesTime"), 0.25f * 9.5f, 9.5f);
		// At 30 s the clouds are expected at x 20, not 90.
		Host.Run(20);
		Equal(20, clouds.localPosition.x, 4);
		cam.transform.position = new Vector3(8, 1, 0);
		Host.Step();
		// Only x follows the camera; y 2 and z 30 stay as they were.
		Equal(new Vector3(4, 2, 30), forest.position);
	}

	[Fact]
	public void TestCameraSwingsAndTheForestFollowsEachFrame()
	{
		var swing = Levels.MainCamera().gameObject.AddComponent<ForestTestCamera>();
		swing.speed = 2;
		swing.offset = 5;
		swing.transform.position = new Vector3(1, 1, -10);
		var forest = Forest();
		Go();
		// For 90 frames the camera's x must be 1 + 5 sin(2t), and the forest must show half of
		// that x in the same frame.
		for (int i = 0; i < 90; i++)
		{
			Host.Step();
			float x = swing.transform.position.x;
			Equal(1 + Mathf.Sin(Time.time * 2) * 5, x, 4);
			Equal(x * 0.5f, forest.position.x, 4);
		}
	}

	[Fact]
	public void PassedSceneryHidesOnlyOnTheLeftAfterItsGate()
	{
		Levels.MainCamera();
		// Both scenery pieces move together; gated is given an event name and free is not.
		ForestHide gated = Rendered("Gated").gameObject.AddComponent<ForestHide>(), free = Rendered("Free").gameObject.AddComponent<ForestHide>();
		gated.eventName = "gate";
		Transform[] bushes = { Levels.Root("Bush").transform, Levels.Root("Shrub").transform };
		gated.objectsToHide = new[] { bushes[0] };
		free.objectsToHide = new[] { bushes[1] };
		System.Action<float> move = x =>
		{
			gated.transform.position = free.transform.position = new Vector3(x, 0, 10);
			Host.Step();
		};
		Levels.Wake();
		move(0);
		// Before the gate fires, passing off to the left hides only the free piece's bush.
		move(-100);
		True(bushes[0].gameObject.activeSelf);
		False(bushes[1].gameObject.activeSelf);
		move(0);
		// After the gate fires, moving right leaves its bush shown, and moving left again hides
		// it.
		Fire("gate");
		move(100);
		True(bushes[0].gameObject.activeSelf);
		move(0);
		move(-100);
		False(bushes[0].gameObject.activeSelf);
	}

	// The player at x 0, the musicians where given.
	ForestSound Walk(params float[] musicians)
	{
		Levels.MainCamera();
		Levels.Root("Conway").tag = "Player";
		Add<AudioManager>("_AudioManager");
		var sound = Add<ForestSound>("ForestSound");
		sound.songClip = Host.CreateAudioClip("song", 60);
		sound.forestClip = Host.CreateAudioClip("forest", 60);
		// Each musician is a root at its given x, three units along z from the player at the
		// origin. The test keeps the list it hands to the sound and later removes one musician
		// from it.
		sound.musicians = musicians.Select(x => { Transform m = Levels.Root("Musician").transform; m.position = new Vector3(x, 0, 3); return m; }).ToList();
		Go();
		return sound;
	}

	[Fact]
	public void MusicSwellsAndPansTowardTheMusician()
	{
		Walk(15);
		AudioSource song = Playing("song"), forest = Playing("forest");
		True(song.loop && forest.loop);
		// Both loops start near silence.
		InRange(song.volume + forest.volume, 0, 0.01f);
		Host.Run(45);
		// With the musician 15 away, 45 s later both loops are at 0.25 and the song pans to -0.3.
		Equal(0.25f, song.volume, 3);
		Equal(0.25f, forest.volume, 3);
		Equal(-0.3f, song.pan, 3);
	}

	[Fact]
	public void TheNearestMusicianSetsPanAndVolumesStayInRange()
	{
		var sound = Walk(-40, 3, 100);
		Host.Run(20);
		// distance is the nearest musician's x offset over 30: 3 / 30 = 0.1 gives a song volume of
		// 0.8, a forest volume of 0.1 and no pan.
		Equal(0.1f, sound.distance, 4);
		Equal(0, Playing("song").pan, 3);
		Equal(0.8f, Playing("song").volume, 3);
		Equal(0.1f, Playing("forest").volume, 2);
		// Removing the musician at 3 leaves the one at -40 nearest, so distance is 40 / 30, the
		// pan is 0.3, the song is silent and the forest is at 0.6. The pan magnitude is 0.3 both
		// here and at 15 away.
		sound.musicians.RemoveAt(1);
		Host.Run(45);
		Equal(40 / 30f, sound.distance, 4);
		Equal(0.3f, Playing("song").pan, 3);
		Equal(0, Playing("song").volume, 3);
		Equal(0.6f, Playing("forest").volume, 3);
	}

	[Fact]
	public void LeavingTheDoctorsHouseLocksFadesAndLoadsTheKitchen()
	{
		var rig = Levels.Root("CameraRig");
		Levels.MainCamera().gameObject.AddComponent<CameraDriver>().rig = rig.AddComponent<CameraRig>();
		// The marker only needs to be there to be locked.
		var marker = Add<Marker>("Marker");
		marker.enabled = false;
		Add<AudioManager>("_AudioManager");
		Add<ForestDoctorsHouse>("DoctorsHouse");
		Go();
		Listen("disable-cursor");
		// Ending the doctor's house conversation keeps the marker locked, suppresses actors and
		// disables the cursor at once.
		Fire("end-doctors-house-conversation");
		False(marker.unlocked);
		True(Actor.suppressAll);
		Equal(new[] { "disable-cursor" }, heard);
		// The camera rig jumps to 1000 up between 0.9 and 1.1 s. The listener volume is about half
		// at 2.6 s and nearly silent at 3.9 s, when no level has loaded yet; the kitchen has
		// loaded by 4.0 s.
		Host.Run(0.9f);
		NotEqual(Vector3.up * 1000, rig.transform.position);
		Host.Run(0.2f);
		Equal(Vector3.up * 1000, rig.transform.position);
		Host.Run(1.5f);
		InRange(AudioListener.volume, 0.45f, 0.55f);
		Host.Run(1.3f);
		Equal("", Application.loadedLevelName);
		InRange(AudioListener.volume, 0, 0.05f);
		Host.Run(0.1f);
		Equal("ForestKitchen", Application.loadedLevelName);
	}

	// Waits for the conversation's line and its end button, and clicks.
	static void Converse(string line)
	{
		// Waits up to 20 s; on failure the message is whatever is shown.
		True(Host.RunUntil(() => Shown().Contains(line) && Shown().Contains("———×———"), 20), Shown());
		Host.MouseDown();
		Host.Step(2);
		Host.MouseUp();
		// The box fades out while the camera moves on.
		Host.Run(1);
	}

	/// <summary>
	/// A one-line conversation whose asset is named after the line itself.
	/// </summary>
	static TextAsset Talk(string line) { return Host.CreateTextAsset(line, "<talk><scene name='intro' nextScene='end'><line>" + line + "</line></scene></talk>"); }

	static CharacterManager Character(string name)
	{
		var go = Levels.Root(name);
		go.AddComponent<NavMeshAgent>();
		var a = go.AddComponent<Animation>();
		// Each character gets Idle, Walk and Run states named after it, e.g. ShannonWalk. It also
		// gets an agent, platform movement, a point of interest aimed at its own transform, a
		// follower and the manager that is returned.
		foreach (string c in new[] { "Idle", "Walk", "Run" }) Host.AddAnimationState(a, name + c, 1);
		go.AddComponent<CharacterPlatformMovement>();
		go.AddComponent<CharacterPointOfInterest>().head = go.transform;
		go.AddComponent<CharacterFollower>();
		return go.AddComponent<CharacterManager>();
	}

	[Fact]
	public void KitchenCameraStopsAtTableAndCouchForTheConversations()
	{
		GameState();
		var cam = Levels.MainCamera();
		Add<InputManager>("_InputManager");
		var cursor = Add<Cursor>("Cursor");
		var display = Dialogs().GetComponent<DialogDisplay>();
		var clips = cam.gameObject.AddComponent<Animation>();
		var walk = Host.AddAnimationState(clips, "ForestKitchenCamera", 30);
		Host.AddAnimationState(clips, "ForestKitchenCameraHypnotize", 10);
		var kitchen = cam.gameObject.AddComponent<ForestKitchenCamera>();
		kitchen.shannon = Character("Shannon");
		kitchen.ezra = Character("Ezra");
		(kitchen.shannonStop = Levels.Root("ShannonStop").transform).position = new Vector3(3, 0, 2);
		(kitchen.ezraStop = Levels.Root("EzraStop").transform).position = new Vector3(-3, 0, 2);
		kitchen.doctorConversationOne = Talk("One.");
		kitchen.doctorConversationTwo = Talk("Two.");
		kitchen.shannonEzraConversation = Talk("Couch.");
		kitchen.tableConversationPosition = new Vector3(0.3f, 0.6f, 0);
		kitchen.couchConversationPosition = new Vector3(0.7f, 0.4f, 0);
		Renderer[] bodies = { Rendered("ShannonBody", Levels.Root("ShannonCouch")).renderer, Rendered("EzraBody", Levels.Root("EzraCouch")).renderer };
		foreach (Renderer r in bodies) r.enabled = false;
		clips.Play("ForestKitchenCamera");
		Go();
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Listen("enable-cursor", "disable-cursor", "hypnotize-complete");
		// After waking, both characters are walking to their stops and the cursor is in screen
		// space.
		True(kitchen.shannon.isMoving && kitchen.shannon.target == kitchen.shannonStop && kitchen.ezra.target == kitchen.ezraStop);
		True(cursor.screenSpace);

		// At the table the walk stops, the couch bodies appear and the walking characters are
		// deactivated. The first conversation then focuses the dialog on the table position.
		cam.SendMessage("OnTable");
		False(walk.enabled);
		True(bodies.All(b => b.enabled));
		False(kitchen.shannon.gameObject.activeSelf || kitchen.ezra.gameObject.activeSelf);
		Converse("One.");
		Equal(kitchen.tableConversationPosition, display.focalPoint);
		// advance-camera resumes the walk. A second OnTable message leads to conversation two, and
		// OnCouch stops the walk for the couch conversation.
		Fire("advance-camera");
		True(walk.enabled);
		cam.SendMessage("OnTable");
		Converse("Two.");
		cam.SendMessage("OnCouch");
		False(walk.enabled);
		Converse("Couch.");
		Equal(kitchen.couchConversationPosition, display.focalPoint);
		// hypnotize-camera starts the hypnotize clip, and OnHypnotizeComplete raises
		// hypnotize-complete as the last event. The cursor events are checked as one ordered list.
		Fire("hypnotize-camera");
		True(clips["ForestKitchenCameraHypnotize"].enabled);
		cam.SendMessage("OnHypnotizeComplete");
		Equal(new[] { "enable-cursor", "disable-cursor", "enable-cursor", "enable-cursor", "disable-cursor", "hypnotize-complete" }, heard);
	}

	[Fact]
	public void HypnosisDissolvesTheKitchenFromTheConsole()
	{
		var h = Add<ForestKitchenHypnosis>("Hypnosis");
		h.speed = 0.5f;
		h.trumanDisappearTime = 0.5f;
		// The curtains start at yaw 30, which every row checks is kept. Truman must disappear once
		// time reaches 0.5.
		h.trees = Rendered("Trees");
		h.truman = Levels.Root("Truman").transform;
		h.curtains = Levels.Root("Curtains").transform;
		h.curtains.localEulerAngles = new Vector3(0, 30, 0);
		h.knockoutObjects = new[] { Rendered("Table"), Rendered("Stove") };
		Add<DeveloperConsole>("_Console").gameObject.AddComponent<ForestKitchenConsoleShortcuts>();
		// Steps of 1/64 in time land on the thresholds exactly.
		Host.FrameTime = 1f / 32;
		Go();
		Host.Run(1);
		// A second in, nothing has started: time waits for the console command.
		Equal(0, h.time);
		// Typed into the developer console; time starts running after it.
		Host.Type("~Hypnotize\n");
		// Each row is time, then knockout, dissolve, hypnosis, tree noise offset and curtain x.
		// For example, at time 0.5 knockout is 0, dissolve 0.4375, hypnosis 1 and noise offset
		// 0.7.
		float[][] expected = {
			new[] { 0.25f, 0.5f, 0.125f, 1 / 3f, 0.55f, 0 },
			new[] { 0.5f, 0, 0.4375f, 1, 0.7f, 0 },
			new float[] { 1, 0, 1, 1, 1, 40 } };
		foreach (float[] e in expected)
		{
			True(Host.RunUntil(() => h.time >= e[0], 3));
			Equal(e[0], h.time);
			float[] got = { Host.GlobalFloat("_ForestKitchenKnockout"), Host.GlobalFloat("_ForestKitchenDissolve"), Host.GlobalFloat("_ForestKitchenHypnosis"),
				h.trees.renderer.material.GetFloat("_NoiseOffset"), h.curtains.localEulerAngles.x };
			// got is one shorter than each row because the row starts with the time.
			for (int i = 1; i < e.Length; i++) InRange(got[i - 1], e[i] - 1e-3f, e[i] + 1e-3f);
			Equal(30, h.curtains.localEulerAngles.y, 3);
			// Albedo plus emit on each knockout object is twice the knockout value, e.g. 1 at time
			// 0.25.
			foreach (Transform k in h.knockoutObjects) Equal(e[1] * 2, k.renderer.material.GetFloat("_Albedo") + k.renderer.material.GetFloat("_Emit"), 3);
			// Truman is active only while time is below 0.5, so he is already gone in the 0.5 row.
			Equal(e[0] < 0.5f, h.truman.gameObject.activeSelf);
		}
	}

	[Fact]
	public void HypnosisTextCreepsUpThenSlowlyToStrong()
	{
		var text = Add<HypnosisText>("HypnosisText");
		text.gameObject.AddComponent<ForestKitchenHypnosisTextController>();
		Go();
		// After two advances, the intensity reaches 0.1 after half a second and 0.2 after 1.5 s.
		// hypnosis-strong then lifts it to 0.3 within 5 s.
		Fire("hypnosis-light-advance", "hypnosis-light-advance");
		Host.Run(0.5f);
		Equal(0.1f, text.intensity, 2);
		Host.Run(1);
		Equal(0.2f, text.intensity, 4);
		Fire("hypnosis-strong");
		Host.Run(5);
		Equal(0.3f, text.intensity, 2);
	}

	[Fact]
	public void KitchenSoundsFadeWithTheTvAndTheHypnosis()
	{
		Levels.MainCamera();
		Add<AudioManager>("_AudioManager");
		var sounds = Add<ForestKitchenSounds>("Sounds");
		sounds.forestAudioClip = Host.CreateAudioClip("forest", 60);
		sounds.compressedForestAudioClip = Host.CreateAudioClip("compressed", 60);
		sounds.tvAudioClip = Host.CreateAudioClip("tv", 60);
		Go();
		// The TV slot is filled once that loop plays. at checks only as many loops as values
		// given, so the earlier checks skip the TV slot.
		AudioSource[] loops = { Playing("forest"), Playing("compressed"), null };
		System.Action<float, float[]> at = (t, v) =>
		{
			Host.Run(t);
			for (int i = 0; i < v.Length; i++) Equal(v[i], loops[i].volume, 2);
		};
		// The forest fades in, reaching 0.15 at 1.5 s and 0.3 by 3.1 s, while the compressed loop
		// stays silent.
		at(1.5f, new[] { 0.15f, 0 });
		at(1.6f, new[] { 0.3f, 0 });
		Fire("tv-sounds");
		loops[2] = Playing("tv");
		// The TV loop reaches 0.4 within 3.1 s.
		at(3.1f, new[] { 0.3f, 0, 0.4f });
		Fire("hypnosis-sounds");
		// With hypnosis the forest drops to 0.2 and the compressed loop rises to 1. The TV fades
		// linearly over 15 s: 13/15 of 0.4 after 2 s, 10.9/15 after 4.1 s, and silent 11 s later.
		at(2, new[] { 0.25f, 0.5f, 0.4f * 13 / 15 });
		at(2.1f, new[] { 0.2f, 1, 0.4f * 10.9f / 15 });
		at(11, new[] { 0.2f, 1, 0 });
	}

	[Fact]
	public void TvLightShowsRandomScenesForAMinute()
	{
		var light = Add<Light>("TvLight");
		var tv = Add<ForestKitchenTvShow>("TvShow");
		tv.tvLight = light;
		tv.colors = new[] { Color.red, Color.blue, Color.white };
		// With this seed the first scene's Random.value is 1.
		Random.seed = 3550373;
		Go();
		HashSet<Color> seen = new HashSet<Color>();
		// For 3600 frames the light keeps one of the given colours at an intensity between 0.32
		// and 1, and it shows more than one colour.
		for (int i = 0; i < 3600; i++)
		{
			Host.Step();
			Contains(light.color, tv.colors);
			InRange(light.intensity, 0.32f, 1);
			seen.Add(light.color);
		}
		True(seen.Count > 1);
	}

	// The two hounds of a kitchen, placed.
	static GameObject[] Hounds()
	{
		// Each call builds a new placement with its own two hounds and wakes it.
		var p = Add<ForestKitchenHoundPlacement>("HoundPlacement");
		GameObject[] hounds = { p.conwayHound = Levels.Root("ConwayHound"), p.couchHound = Levels.Root("CouchHound") };
		Go();
		return hounds;
	}

	[Fact]
	public void OneHoundStaysByTheEarlierChoice()
	{
		var state = GameState();
		GameObject[] named = Hounds();
		state.SetGameVar("one:dog-nameless", "true");
		// Without the variable, the Conway hound stays and the couch hound goes. Once it is set, a
		// new placement keeps the couch hound instead, while the first placement keeps its earlier
		// choice.
		Equal(new[] { true, false, false, true }, named.Concat(Hounds()).Select(h => h.activeSelf));
	}

	[Fact]
	public void ActTwoEndsOnceBothEndingsHaveFired()
	{
		var state = GameState();
		// The act data is switched to act two before the ending is built.
		state.currentActData = state.allActData[GameStateManager.Act.ActTwo];
		Add<InputManager>("_InputManager");
		Levels.FadingCamera();
		Levels.SceneManagers();
		Add<ForestKitchenEnding>("Ending");
		Go();
		// hypnotize-complete alone does not suppress actors; they are suppressed only after
		// doctor-complete fires as well.
		Fire("hypnotize-complete");
		Host.Step();
		False(Actor.suppressAll);
		Fire("doctor-complete");
		Host.Step();
		float start = Time.time;
		True(Actor.suppressAll);
		// The variable is set to false in memory and the save is reloaded; it must come back true.
		// EndSceneActTwo must load within 13 s, 12 s after both endings to one decimal place.
		state.SetGameVar("two:act-two-finished", "false", false);
		SaveGame.LoadOrCreateSaveGame();
		Equal("true", state.GetGameVar("two:act-two-finished").ToString());
		True(Host.RunUntil(() => Application.loadedLevelName == "EndSceneActTwo", 13));
		Equal(12, Time.time - start, 1);
	}
}
