/*
 * Tests for the museum and meteor-sighting scene components. Each test builds its objects with the
 * static helpers, sets their fields, and wakes them through Go or Levels.Wake. It then moves
 * simulated time with Host.Step, Host.Run or Host.RunUntil and checks material values, animation
 * states, audio sources, game variables and the events recorded in heard. The instance fields are
 * shared only by the helpers of one test: Listen fills heard, and Umbrella sets umbrella before
 * the umbrella theory reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MuseumTests : GameTest
{
	/// <summary>
	/// Event names in the order their listeners fired; tests compare the joined list, so both order
	/// and repeats matter.
	/// </summary>
	readonly List<string> heard = new List<string>();
	/// <summary>
	/// Set only by Umbrella, so only the umbrella theory may read it.
	/// </summary>
	MuseumCharacterUmbrella umbrella;

	/// <summary>
	/// Receives the OnDwellingPhase message and appends each label it gets; the dwelling test
	/// expects "bc", one message per change of phase.
	/// </summary>
	class PhaseProbe : MonoBehaviour
	{
		public string got = "";
		void OnDwellingPhase(string label) { got += label; }
	}

	/// <summary>
	/// Each lambda captures its own n, because a foreach variable is fresh on every pass, so every
	/// listener records its own event name.
	/// </summary>
	void Listen(params string[] names)
	{
		foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n));
	}

	// Events as the game's code or its conversation data send them.
	static void Send(params string[] names)
	{
		foreach (string n in names) EventManager.TriggerEvent(n);
	}

	static T Add<T>(string name) where T : Component { return Levels.Root(name).AddComponent<T>(); }

	// A root with a renderer, at that place.
	static Transform R(string name, float x = 0, float y = 0, float z = 0)
	{
		// The MeshRenderer gives the object a material, which F reads.
		var t = Add<MeshRenderer>(name).transform;
		t.position = new Vector3(x, y, z);
		return t;
	}

	static AnimationState Clip(Component c, string name) { return Host.AddAnimationState(c.gameObject.AddComponent<Animation>(), name, 60); }

	/// <summary>
	/// Reads a float from the object's material, so the object needs a renderer, as R gives it.
	/// </summary>
	static float F(Transform t, string property) { return t.renderer.material.GetFloat(property); }

	/// <summary>
	/// Turned into a string so tests can compare with "true" and "false".
	/// </summary>
	static string Var(string key) { return GameStateManager.main.GetGameVar(key).ToString(); }

	/// <summary>
	/// Wakes everything built so far and steps once, so a test can check the first state before any
	/// time is run.
	/// </summary>
	static void Go()
	{
		Levels.Wake();
		Host.Step();
	}

	/// <summary>
	/// Returns null when no source on the audio manager is playing that clip; tests use null to
	/// mean "not started yet".
	/// </summary>
	static AudioSource Playing(AudioClip clip) { return AudioManager.instance.GetComponents<AudioSource>().FirstOrDefault(s => s.clip == clip && s.isPlaying); }

	// The audio manager after the camera it wants, and a sound of each tag.
	static AudioSource[] Tagged(params string[] tags)
	{
		Levels.MainCamera();
		Add<AudioManager>("_AudioManager");
		// Each tag gets its own LocalSound at volume 0.5, so the fades in the tests are measured
		// against 0.5.
		return tags.Select(tag => { LocalSound s = Add<LocalSound>(tag); s.tags.Add(tag); s.audio.volume = 0.5f; return s.audio; }).ToArray();
	}

	/// <summary>
	/// The button is held for two steps and the up is followed by one step, so the click can be
	/// handled before the next assertion.
	/// </summary>
	static void Click()
	{
		Host.MouseDown();
		Host.Step(2);
		Host.MouseUp();
		Host.Step();
	}

	/// <summary>
	/// Only x changes, and y and z are set to zero; the three steps let trigger enters and exits
	/// register before the caller checks.
	/// </summary>
	static void Move(Transform t, float x)
	{
		t.position = new Vector3(x, 0, 0);
		Host.Step(3);
	}

	// The main camera with the sighting's camera clip.
	static AnimationState MeteorCamera()
	{
		var cam = Levels.MainCamera();
		cam.gameObject.AddComponent<MeteorSightingCamera>();
		return Clip(cam, "MeteorSightingCamera");
	}

	[Fact]
	public void TheMeteorIsSeenFalling()
	{
		GameState();
		var move = MeteorCamera();
		Add<AudioManager>("_AudioManager");
		Dialogs();
		var meteor = Add<MeteorSighting>("Meteor");
		var fall = Clip(meteor, "MeteorSightingMeteorFall");
		Transform rocks = R("Rocks"), glow = R("Glow");
		meteor.ambientIntensity = 0.5f;
		meteor.ambientAlbedoObjects = new[] { rocks };
		meteor.ambientEmitObjects = new[] { glow };
		meteor.tail = R("Tail");
		// One renderer serves as both meteor and meteorGlow.
		meteor.meteor = meteor.meteorGlow = R("MeteorGlow");
		meteor.meteorLight = Add<Light>("Light");
		var talk = Add<MeteorSightingDialog>("Talk");
		talk.conversation = Host.CreateTextAsset("Sighting", "<talk><scene name='intro'><line>Look up.</line></scene></talk>");
		talk.dialogPosition = meteor.transform;
		var truck = talk.driveAwayActor = Add<Actor>("Truck");
		var boom = Add<MeteorSightingSounds>("Sounds").meteorSound = Host.CreateAudioClip("meteor", 9);
		Listen("meteor-crashed");
		Go();
		// Before any time runs, the fall clip is expected off, at time 0 and speed 0.05, with the
		// truck suppressed.
		Assert.True(!fall.enabled && fall.time == 0 && fall.speed == 0.05f && truck.suppress);
		// No line is shown after 1.9 s, but the line appears within the next 3 s, and by then the
		// ambience values are expected at 0.7.
		Host.Run(1.9f);
		Assert.DoesNotContain("Look", Shown());
		Assert.True(Host.RunUntil(() => Shown().Contains("Look up."), 3));
		Assert.True(Mathf.Approximately(0.7f, F(rocks, "_Albedo")) && Mathf.Approximately(0.7f, F(glow, "_Emit")));

		// After the pre-begin event the truck stays suppressed and the camera clip stays off until
		// between 2.9 s and 3.1 s; the meteor sound follows about 0.5 s later.
		Send("pre-begin-meteor-event");
		Host.Run(2.9f);
		Assert.True(truck.suppress && !move.enabled);
		Host.Run(0.2f);
		Assert.True(!truck.suppress && move.enabled && move.speed == 0.02f && Playing(boom) == null);
		Host.Run(0.5f);
		Assert.NotNull(Playing(boom));
		// The fall clip starts only when the camera sends OnEnterMeteor.
		Camera.main.SendMessage("OnEnterMeteor");
		Assert.True(fall.enabled);
		// meteor-saw-impact turns true between 4.9 s and 5.1 s after the fall starts.
		Host.Run(4.9f);
		Assert.Equal("false", Var("meteor-saw-impact"));
		Host.Run(0.2f);
		Assert.Equal("true", Var("meteor-saw-impact"));
		// OnFallEnd is what fires meteor-crashed, the only event this test listens for.
		meteor.SendMessage("OnFallEnd");
		Assert.Equal("meteor-crashed", string.Join(" ", heard));
		Host.Run(1);
		Assert.Equal(-0.1f, F(meteor.tail, "_Meteor"), 2);
	}

	[Fact]
	public void DebugSkipBeginsTheMeteorWithoutTalk()
	{
		var move = MeteorCamera();
		// With debugSkip and no conversation set, the camera clip starts one step after Go instead
		// of waiting for talk.
		Add<MeteorSightingDialog>("Talk").debugSkip = true;
		Go();
		Assert.False(move.enabled);
		Host.Step();
		Assert.True(move.enabled);
	}

	[Fact]
	public void TheSkyTurnsWithItsStars()
	{
		var stars = Add<MeteorSightingStars>("Space");
		stars.starCount = 300;
		stars.transform.localEulerAngles = new Vector3(10, 0, 0);
		stars.gameObject.AddComponent<MeteorSightingSpace>();
		stars.gameObject.AddComponent<MeshFilter>();
		Go();
		Host.Run(20);
		// The expected x angle starts at 10 and grows by 0.1 degree per second of Time.time, which
		// includes the step from Go.
		Assert.Equal(10 + Time.time * 0.1f, stars.transform.localEulerAngles.x, 2);
		var mesh = stars.GetComponent<MeshFilter>().mesh;
		// Every star vertex is expected at distance 400 from the centre with |x| at most 174, and
		// every colour a grey between 0.25 and 1.
		Assert.All(mesh.vertices, v => Assert.True(Mathf.Abs(v.magnitude - 400) < 0.01f && Mathf.Abs(v.x) <= 174));
		Assert.All(mesh.colors, c => Assert.True(c == Color.white * c.r && c.r >= 0.25f && c.r <= 1));
		Assert.Equal(300, mesh.colors.Length);
		// The mesh's indices and topology are read from non-public fields of Mesh by reflection;
		// the test expects one point per star, with indices 0 to 299.
		Func<string, object> kept = n => typeof(Mesh).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mesh);
		Assert.Equal(Enumerable.Range(0, 300), (int[])kept("indices"));
		Assert.Equal(MeshTopology.Points, kept("topology"));
	}

	[Theory]
	[InlineData(typeof(MeteorSightingTruck))]
	[InlineData(typeof(MuseumTruck))]
	public void ParkedTrucksShakeAndBlink(Type type)
	{
		// The component is added by Type, so both truck classes run through one test, and its
		// fields are set by name through Set.
		var truck = Levels.Root("Truck").AddComponent(type);
		Transform body = R("Body"), hazards = R("Hazards");
		Set(truck, "body", body);
		Set(truck, "hazards", hazards);
		Set(truck, "hazardsTimeScale", 2f);
		Go();
		Host.Run(0.2f);
		// At 0.2 s and 0.6 s the hazards are fully lit, and at 0.4 s they are dimmed to between
		// 0.25 and 0.45.
		Assert.Equal(1, F(hazards, "_Albedo"));
		Host.Run(0.2f);
		Assert.InRange(F(hazards, "_Albedo"), 0.25f, 0.45f);
		Host.Run(0.2f);
		Assert.Equal(1, F(hazards, "_Albedo"));
		// The body moves in a triangle wave. For example, at Time.time 0.6, x = 4.8 % 2 = 0.8, so
		// z = (0.8 * 2 - 1) * 0.01 = 0.006.
		float x = Time.time * 8 % 2;
		Assert.Equal(((x < 1 ? x : 2 - x) * 2 - 1) * 0.01f, body.localPosition.z, 4);
	}

	static Transform Child(Component parent, float height)
	{
		Transform t = new GameObject("Child").transform;
		t.parent = parent.transform;
		t.localPosition = new Vector3(0, height, 0);
		return t;
	}

	// Someone with a collider, whose point of interest turns a head at that height.
	static CharacterPointOfInterest Person(string name, float z, float headHeight)
	{
		// The box collider lets the bystander's trigger notice this person.
		var poi = Add<BoxCollider>(name).gameObject.AddComponent<CharacterPointOfInterest>();
		poi.transform.position = new Vector3(0, 0, z);
		poi.head = Child(poi, headHeight);
		return poi;
	}

	[Fact]
	public void CraterBystandersWatchThePlayer()
	{
		// The player starts at z 10, outside the bystander's 5-unit trigger box around z 0.
		CharacterPointOfInterest player = Person("Player", 10, 4), poi = Person("Bystander", 0, 2);
		player.gameObject.tag = "Player";
		poi.collider.isTrigger = true;
		((BoxCollider)poi.collider).size = new Vector3(5, 5, 5);
		var idle = Clip(poi, "StandingWorkerIdle");
		var b = poi.gameObject.AddComponent<MeteorCraterBystander>();
		b.defaultTarget = R("Horizon", 0, 0, -20);
		b.torso = Child(poi, 1);
		b.watchTurnAngle = 30;
		Go();
		// Before the player comes near, the bystander looks at the horizon and its idle clip is
		// already advancing.
		Assert.True(poi.poi == b.defaultTarget && idle.time > 0);
		player.transform.position = new Vector3(0, 0, 2);
		Host.Run(0.05f);
		// Watching does not start at once: it is expected off after 0.05 s and on by 3.15 s, with
		// the player's head as the point of interest.
		Assert.False(b.isWatching);
		Host.Run(3.1f);
		Assert.True(b.isWatching && poi.poi == player.head);
		Host.Run(4);
		// After 4 more seconds the torso is pitched to -30, the negative of watchTurnAngle.
		Assert.Equal(-30, Mathf.DeltaAngle(0, b.torso.localEulerAngles.x), 0);
		player.transform.position = new Vector3(0, 0, 10);
		Host.Run(3.2f);
		// Once the player is back at z 10, outside the box, the bystander returns to the horizon
		// within 3.2 s.
		Assert.True(!b.isWatching && poi.poi == b.defaultTarget);
	}

	[Fact]
	public void CraterAmbienceFadesIn()
	{
		var wind = Tagged("ambience")[0];
		Add<MeteorCraterSound>("Sound");
		Go();
		// The ambience starts at its own 0.5, is near 0.25 at 2.5 s, and is back to 0.5 by 5.1 s.
		Assert.Equal(0.5f, wind.volume);
		Host.Run(2.5f);
		Assert.Equal(0.25f, wind.volume, 2);
		Host.Run(2.6f);
		Assert.Equal(0.5f, wind.volume);
	}

	[Fact]
	public void MuseumSoundsFollowTheFloorAndTheStory()
	{
		var floor = Tagged("upstairs", "downstairs");
		var sounds = Add<MuseumSounds>("Sounds");
		// Clip 0 is the thunder sound, and clips 1 to 7 fill the fields below in order: c[1] is
		// elevatorAudio, and so on up to c[7], umbrellaCloseClip.
		var c = Enumerable.Range(0, 8).Select(i => Host.CreateAudioClip("clip", 30)).ToArray();
		sounds.thunderSounds.Add(c[0]);
		string[] fields = { "elevatorAudio", "julianThunderAudio", "tapeRunningClip", "tapeStopClip", "tapeStartClip", "umbrellaOpenClip", "umbrellaCloseClip" };
		for (int i = 1; i < 8; i++) Set(sounds, fields[i - 1], c[i]);
		// Playing returns null for a clip that is not playing, so V on such a clip throws and
		// fails the test.
		Func<AudioClip, float> V = clip => Playing(clip).volume;
		// up(u) means the upstairs sound is at u, the downstairs sound at 0.5 - u, and the
		// upstairs flag is set when u > 0. For example, up(0) means upstairs 0 and downstairs 0.5.
		Func<float, bool> up = u => floor[0].volume == u && floor[1].volume == 0.5f - u && sounds.upstairs == (u > 0);
		Go();
		var tape = Playing(c[3]);
		// The running tape loops silently from the start; downstairs, the lightning event plays no
		// thunder.
		Assert.True(tape.loop && tape.volume == 0 && floor[0].volume == 0.5f);
		Send("lightning");
		Host.Run(1.1f);
		Assert.True(Playing(c[0]) == null && up(0));

		// Going up, the floor sounds are still downstairs at 9.9 s and have switched upstairs by
		// 15.1 s.
		Send("elevator-movement-up-start");
		Assert.Equal(0.8f, V(c[1]));
		Host.Run(9.9f);
		Assert.True(up(0));
		Host.Run(5.2f);
		Assert.True(up(0.5f));
		// Upstairs, julian-lightning plays its clip at full volume, and the thunder from lightning
		// starts within 1.1 s at 0.8 to 1.
		Send("lightning", "julian-lightning");
		Assert.Equal(1, V(c[2]));
		Host.Run(1.1f);
		Assert.InRange(V(c[0]), 0.8f, 1);

		Send("start-tape");
		Host.Run(2.1f);
		Assert.True(tape.volume == 0.7f && V(c[5]) == 0.6f);
		// Stopping the tape brings it back to volume 0 but leaves it playing, so start-tape can
		// raise it again.
		Send("stop-tape", "umbrella-open", "umbrella-close");
		Host.Run(2.1f);
		Assert.True(tape.volume == 0 && tape.isPlaying && V(c[4]) == 0.6f);
		Assert.True(V(c[6]) == 0.8f && V(c[7]) == 0.8f);

		// Going down, the switch back to downstairs comes between 5.9 s and 11.1 s;
		// audio-jump-to-upper switches upstairs within 0.2 s.
		Send("elevator-movement-down-start");
		Host.Run(5.9f);
		Assert.True(up(0.5f));
		Host.Run(5.2f);
		Assert.True(up(0));
		Send("audio-jump-to-upper");
		Host.Run(0.2f);
		Assert.True(up(0.5f));
	}

	// The umbrella's holder and a toggle at the screen's centre (with a GUITrigger, or in screen space), pointed at.
	Behaviour Umbrella(bool screen)
	{
		Levels.MainCamera();
		Add<InputManager>("_InputManager");
		Add<Cursor>("Cursor");
		umbrella = Add<MuseumCharacterUmbrella>("Character");
		umbrella.umbrella = new GameObject("Umbrella");
		var toggle = R("Toggle", 0.5f, 0.5f, 5).gameObject;
		toggle.AddComponent<MuseumUmbrellaIcon>();
		if (!screen)
		{
			GUITrigger trigger = toggle.AddComponent<GUITrigger>();
			trigger.screenSpace = true;
			trigger.offset = new Vector2(-0.1f, -0.1f);
			trigger.extents = new Vector2(0.2f, 0.2f);
		}
		// The umbrella field is set by name because the action's type depends on screen.
		Set(toggle.AddComponent(screen ? typeof(ScreenSpaceMuseumUmbrellaAction) : typeof(MuseumUmbrellaAction)), "umbrella", umbrella);
		if (screen) toggle.GetComponent<ScreenSpaceMuseumUmbrellaAction>().triggerExtents = new Vector2(0.2f, 0.2f);
		Levels.Wake();
		// The cursor state is set before the mouse moves to the centre, so hovering is seen in
		// game-cursor mode.
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Host.Step(3);
		Host.MoveMouse(Screen.width / 2f, Screen.height / 2f);
		Host.Step(2);
		// The action is added last, and MeshRenderer is not a MonoBehaviour, so the last
		// MonoBehaviour is the action.
		return (Behaviour)toggle.GetComponents<MonoBehaviour>().Last();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheUmbrellaClosesOpensAndHidesInTalk(bool screen)
	{
		// The umbrella starts open through the game variable, so the first click closes it.
		GameState().SetGameVar("museum-umbrella-is-open", "true");
		Listen("umbrella-open", "umbrella-close");
		var toggle = Umbrella(screen);
		Assert.True(umbrella.umbrellaEnabled && umbrella.umbrella.activeSelf);
		Assert.Equal(new Color(0, 1, 0.53f, 1), toggle.renderer.material.GetColor("_Color"));
		// The screen-space action works through the cursor's click override; the GUITrigger form
		// puts the cursor in screen space instead.
		Assert.True(Cursor.main.clickOverride == screen && Cursor.main.screenSpace != screen);
		Click();
		Assert.False(umbrella.umbrellaEnabled || umbrella.umbrella.activeSelf || Var("museum-umbrella-is-open") == "true");
		// In screen space the click is taken by the action, so the input manager reports no
		// release.
		Assert.False(screen && InputManager.main.CurrentMouseState.justReleased);
		Click();
		Assert.True(umbrella.umbrellaEnabled && umbrella.umbrella.activeSelf && Var("museum-umbrella-is-open") == "true");
		// The close from the first click is heard before the open from the second.
		Assert.Equal("umbrella-close umbrella-open", string.Join(" ", heard));

		Send("start-conversation");
		Host.Step();
		// During a conversation the toggle is hidden and its trigger is off, so the click below
		// leaves the umbrella open.
		Assert.False(toggle.renderer.enabled || Cursor.main.clickOverride || toggle.GetComponent<GUITrigger>()?.enabled == true);
		Click();
		Assert.True(umbrella.umbrella.activeSelf);
		Send("end-conversation");
		Host.Step(3);
		// Once the conversation has ended, clicks work again, and this one closes the umbrella.
		Click();
		Assert.True(toggle.renderer.enabled && !umbrella.umbrella.activeSelf);
		// Switched off, it stays off through a conversation.
		Send("umbrella-disable", "start-conversation", "end-conversation");
		Assert.False(toggle.enabled || toggle.renderer.enabled);
		Send("umbrella-enable");
		Assert.True(toggle.renderer.enabled);
	}

	[Fact]
	public void EzraHasHisOwnTypography()
	{
		var gui = Add<GUIManager>("GUIManager");
		var t = Add<MuseumTypography>("Typography");
		var p = Enumerable.Range(0, 4).Select(i => new GameObject("Text")).ToArray();
		t.ezraEventName = "talk-to-ezra";
		t.defaultTextRendererPrefab = p[0];
		t.defaultTextRendererButtonPrefab = p[1];
		t.ezraTextRendererPrefab = p[2];
		t.ezraTextRendererButtonPrefab = p[3];
		Go();
		// The default prefabs reach the GUI manager on wake, and the event named by ezraEventName
		// swaps in Ezra's pair.
		Assert.True(gui.dialogTextRendererPrefab == p[0] && gui.dialogTextRendererButtonPrefab == p[1]);
		Send("talk-to-ezra");
		Assert.True(gui.dialogTextRendererPrefab == p[2] && gui.dialogTextRendererButtonPrefab == p[3]);
	}

	// A dwelling whose trigger holds the origin, with phases a, b and c of one object each.
	static MuseumUpperDwelling Dwelling()
	{
		var room = Add<BoxCollider>("Dwelling");
		room.isTrigger = true;
		room.size = new Vector3(4, 4, 4);
		var d = room.gameObject.AddComponent<MuseumUpperDwelling>();
		// Each phase gets one fresh GameObject, and its label is its letter.
		d.phases = "abc".Select(l => new MuseumUpperDwellingPhase { label = l.ToString(), gameObjects = new[] { new GameObject() } }).ToArray();
		return d;
	}

	/// <summary>
	/// Labels of the phases whose object is active, in phase order; "" when none is active.
	/// </summary>
	static string Showing(MuseumUpperDwelling d) { return string.Concat(d.phases.Where(p => p.gameObjects[0].activeSelf).Select(p => p.label)); }

	[Fact]
	public void TheUpperFloorChangesAfterEachVisit()
	{
		var d = Dwelling();
		var probe = d.gameObject.AddComponent<PhaseProbe>();
		var cam = Levels.MainCamera().transform;
		// The camera gets a collider because its moves into and out of the room are what the test
		// counts.
		cam.gameObject.AddComponent<BoxCollider>();
		var player = Add<BoxCollider>("Player").transform;
		player.tag = "Player";
		player.position = new Vector3(20, 0, 0);
		var visit = Add<BoxCollider>("Visit");
		visit.isTrigger = true;
		visit.transform.position = new Vector3(10, 0, 0);
		visit.gameObject.AddComponent<MuseumUpperDwellingVisit>().dwelling = d;
		Go();
		// The camera moves out to x 20; only phase a is active at first.
		Move(cam, 20);
		Assert.Equal("a", Showing(d));
		// Each pass sends the player through the visit trigger at x 10, then moves the camera to
		// 0, 20, 0 and 20, in and out of the room twice. Substring(Math.Min(i, 2), 1) expects "b"
		// after the first pass and "c" after the second and third.
		for (int i = 1; i < 4; i++)
		{
			Move(player, 10);
			Move(player, 20);
			for (int j = 0; j < 4; j++) Move(cam, j % 2 * 20);
			Assert.Equal("abc".Substring(Math.Min(i, 2), 1), Showing(d));
		}
		// The third pass stays on c and sends no further message, so the probe holds only "bc".
		Assert.Equal("bc", probe.got);
		// SetPhase takes a label or an index. After SetPhase(0), NextPhase gives b; an unknown
		// label or index 3 leaves no phase showing.
		d.SetPhase("a");
		Assert.Equal("a", Showing(d));
		d.NextPhase();
		d.SetPhase(0);
		d.NextPhase();
		Assert.Equal("b", Showing(d));
		d.SetPhase(1);
		Assert.Equal("b", Showing(d));
		d.SetPhase("none");
		Assert.Equal("", Showing(d));
		d.SetPhase(0);
		d.SetPhase(3);
		Assert.Equal("", Showing(d));
	}

	[Fact]
	public void TheStormStrikes()
	{
		var w = Add<MuseumWeather>("Weather");
		w.sky = R("Sky");
		w.backlight = R("Backlight");
		w.entranceTruck = R("EntranceTruck");
		w.entranceOutside = R("EntranceOutside");
		Listen("lightning");
		Levels.Wake();
		// Half a second later the sky blend is expected between 0.7 and 0.85, _To is 3 and no
		// lightning event has fired yet.
		MuseumWeather.main.TriggerLightning(2, 2, 0, 0);
		Host.Run(0.5f);
		float intensity = F(w.sky, "_Blend");
		Assert.InRange(intensity, 0.7f, 0.85f);
		Assert.True(F(w.sky, "_To") == 3 && heard.Count == 0);
		// The entrance blends follow the sky at 0.75 times its intensity, and the backlight goes
		// from 0.75 to 1 as the sky goes from 0 to 1.
		Assert.Equal(0.75f * intensity, F(w.entranceTruck, "_Blend"), 5);
		Assert.Equal(0.75f * intensity, F(w.entranceOutside, "_Blend"), 5);
		Assert.Equal(Mathf.Lerp(0.75f, 1, intensity), F(w.backlight, "_Albedo"), 5);
		// Within 12 s a further strike fires lightning; its direction differs from 2, and _To is
		// again direction + 1, as 3 was for direction 2.
		Assert.True(Host.RunUntil(() => heard.Count > 0, 12));
		Assert.True(w.direction != 2 && F(w.sky, "_To") == w.direction + 1);
		Assert.True(w.duration >= 2 && w.duration <= 4 && w.attack >= 0.01f && w.attack <= 0.05f && w.strobe >= 0.1f && w.strobe <= 0.25f);
	}
}
