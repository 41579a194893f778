/*
 * Xunit tests for the Elkhorn valley and mine scenes. Each test builds its scene from bare
 * GameObjects with the helpers, advances the host clock with Step, Run or RunUntil, and checks
 * transforms, audio volumes, game variables, the cursor and the loaded level. Char gives a
 * character looping Idle, Walk and Run clips plus movement, follower and manager components. Boot
 * sets up input, the camera and the scene managers, and can add the cursor and the dialog. Go must
 * come after all objects are built, since its single step runs their Start; events fired with Fire
 * and timed runs follow it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static MouseCursorState;

public class ElkhornTests : GameTest
{
	GameStateManager state;

	/// <summary>
	/// Takes the ground coordinates first and height last, so V(1, 2) is (1, 0, 2) and V(0, -10, 1)
	/// is (0, 1, -10).
	/// </summary>
	static Vector3 V(float x, float z, float y = 0) { return new Vector3(x, y, z); }
	/// <summary>
	/// Passes when the two points are closer than d, 1e-3 by default; on failure the message shows
	/// both vectors.
	/// </summary>
	static void Near(Vector3 a, Vector3 b, float d = 1e-3f) { True(Vector3.Distance(a, b) < d, a + " " + b); }
	static void Fire(string e) { EventManager.TriggerEvent(e); }
	// The trucks' jitter: a triangle wave of period 0.25 s from -a to a.
	static float Shake(float a) { float f = Time.time * 8 % 2; return ((f < 1 ? f : 2 - f) * 2 - 1) * a; }
	/// <summary>
	/// Game variables come back as strings, so flags are compared with "true".
	/// </summary>
	string Var(string key) { return state.GetGameVar(key).ToString(); }

	/// <summary>
	/// With no parent the object is made at the scene root through Levels.Root; with one it is a
	/// plain object parented to that component's transform.
	/// </summary>
	static GameObject Obj(string name, Vector3 at = default, Component parent = null)
	{
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		// The position is set after parenting and is a world position, so `at` never depends on
		// where the parent stands.
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// Each call makes a new object, so two calls with the same name give two separate objects.
	/// </summary>
	static T Add<T>(string name, Component parent = null) where T : Component { return Obj(name, default, parent).AddComponent<T>(); }
	static Transform Art(string name, Component parent = null) { return Add<MeshRenderer>(name, parent).transform; }
	static AnimationState Clip(Component c, string name) { return Host.AddAnimationState(c.gameObject.AddComponent<Animation>(), name, 60); }
	/// <summary>
	/// Single throws unless exactly one AudioSource on the audio manager holds that clip, so the
	/// lookup is itself a check.
	/// </summary>
	static AudioSource Playing(AudioClip clip) { return AudioManager.instance.GetComponents<AudioSource>().Single(s => s.clip == clip); }
	/// <summary>
	/// Both the input manager's live cursor state and the pause menu's default state must equal s.
	/// </summary>
	static void Cursors(MouseCursorState s) { Equal(new[] { s, s }, new[] { InputManager.main.CurrentMouseState.CursorState, PauseMenu.main.defaultCursorState }); }

	// Input, the fading camera looking north, the managers of a scene that travels; with talk, the cursor and the dialog.
	static void Boot(bool talk = false)
	{
		Add<InputManager>("_InputManager");
		Levels.FadingCamera().transform.position = V(0, -10, 1);
		Levels.SceneManagers();
		if (!talk) return;
		Art("Cursor").gameObject.AddComponent<Cursor>();
		Dialogs();
	}

	/// <summary>
	/// The text goes into the XML unescaped, so it must not contain markup characters such as
	/// '&lt;' or '&amp;'.
	/// </summary>
	static TextAsset Line(string text) { return Host.CreateTextAsset("Talk", "<talk><scene name='intro'><line>" + text + "</line></scene></talk>"); }

	static void See(string text, Vector3 focalPoint)
	{
		// Waits up to 5 s for the on-screen text, joined with '|', to contain the line, then
		// checks where the dialog is anchored.
		True(Host.RunUntil(() => string.Join("|", Host.ScreenText()).Contains(text), 5));
		Near(focalPoint, DialogManager.instance.dialogDisplay.focalPoint);
	}

	// The scene wakes with the save loaded and that condition set; Start runs on the step.
	void Go(string condition = "")
	{
		state = GameState();
		// An empty condition sets nothing.
		if (condition != "") state.SetGameVar(condition, "true");
		// Starting every test from GameCursor lets later checks see whether the scene hid the
		// cursor or kept it.
		if (InputManager.main) InputManager.main.CurrentMouseState.CursorState = GameCursor;
		Host.Step();
	}

	static CharacterManager Char(string name, Vector3 at, params string[] clips)
	{
		var go = Obj(name, at);
		var a = go.AddComponent<Animation>();
		// Clip names take the character's name as a prefix, so Conway with "IdleLimp" gets
		// ConwayIdle, ConwayWalk, ConwayRun and ConwayIdleLimp, all looping and 1 long.
		foreach (string c in new[] { "Idle", "Walk", "Run" }.Concat(clips)) Host.AddAnimationState(a, name + c, 1).wrapMode = WrapMode.Loop;
		go.AddComponent<CharacterPlatformMovement>();
		go.AddComponent<CharacterFollower>();
		return go.AddComponent<CharacterManager>();
	}

	/// <summary>
	/// Each row gives the scene class, the event fired, and the scene expected next; for
	/// ElkhornValley the same cue is also set as a condition before Start.
	/// </summary>
	[Theory]
	[InlineData(typeof(ElkhornValley), "", "ElkhornValleyIntro")]
	[InlineData(typeof(ElkhornValley), "elkhorn-mine-complete", "ElkhornValleyOutro")]
	[InlineData(typeof(ElkhornValleyIntro), "elkhorn-valley-enter-mine", "ElkhornMinePortal")]
	[InlineData(typeof(ElkhornMineRemainsEnding), "elkhorn-mine-end-shannon-segment", "ElkhornValleyOutro")]
	public void ValleyAndMineTravelWithoutTitlesAndSave(Type type, string cue, string to)
	{
		Levels.RegisterAll();
		Boot();
		Levels.Root("Scene").AddComponent(type);
		Go(type == typeof(ElkhornValley) ? cue : "");
		Fire(cue);
		// Firing the cue suppresses every actor and turns titles off.
		True(Actor.suppressAll && !GlobalPersistentState.Get().showTitles);
		// Reloading the save shows that the destination was written as scene number 1 before the
		// level loads.
		SaveGame.LoadOrCreateSaveGame();
		Equal(to + " 1", Var("current-scene-name") + " " + Var("scene-number"));
		True(Host.RunUntil(() => Application.loadedLevelName == to, 5));
	}

	[Fact]
	public void MistsScrollTrucksShakeAndHazardsBlink()
	{
		Boot();
		var mists = new MonoBehaviour[] { Art("Mist").gameObject.AddComponent<ElkhornValleyIntroMist>(), Art("Mist").gameObject.AddComponent<ElkhornValleyOutroMist>() };
		// A slow scroll rate makes the texture offset after 0.3 s small and exactly predictable.
		foreach (var m in mists) Set(m, "timeScale", 0.01f);
		var sounds = Add<ElkhornValleyIntroSounds>("Sounds");
		sounds.wind = Host.CreateAudioClip("Wind", 3);
		// The seven parts are separate objects, shared out between the two trucks' body, glow,
		// lines and headlights.
		Transform[] p = Enumerable.Range(0, 7).Select(i => Art("Part")).ToArray();
		var a = Add<ElkhornValleyIntroTruck>("Truck");
		var b = Add<ElkhornValleyOutroTruck>("Truck");
		(a.body, a.glow, a.lines, b.body, b.glow, b.lines, b.headlights) = (p[0], p[1], p[2], p[3], p[4], p[5], p[6]);
		Go();
		AudioSource wind = Playing(sounds.wind);
		// The wind loops from the start at volume 0.4.
		True(wind.loop && wind.isPlaying && wind.volume == 0.4f);
		Host.Run(0.3f);
		foreach (var m in mists) Equal(new Vector2(-Time.time * 0.01f, 0), m.renderer.material.mainTextureOffset);
		// Every truck part sways in local z on the same wave; at Time.time 0.3, f = 2.4 % 2 = 0.4,
		// giving (0.8 − 1) × 0.015 = −0.003.
		foreach (var part in p) Equal(Shake(0.015f), part.localPosition.z, 5);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void BackOnTheSurfaceWithOrWithoutTheShack(bool archivists)
	{
		// Fixed 0.05 s frames let the timed runs below land on either side of the scene's delays.
		Host.FrameTime = 0.05f;
		Boot(true);
		CharacterManager conway = Char("Conway", V(0, 0)), shannon = Char("Shannon", V(2, 0));
		var companion = shannon.gameObject.AddComponent<CharacterCompanion>();
		companion.target = conway;
		var m = Obj("Marker");
		m.AddComponent<SphereCollider>();
		Clip(m.transform, "Marker");
		Host.AddAnimationState(m.animation, "MarkerHit", 1);
		// StakeHalo's parent is the marker itself, so Ring is also a direct child of the marker.
		Art("Ring", Art("StakeHalo", m.transform).parent);
		// The chained assignment makes the marker follow Conway's NavMeshAgent and keeps that
		// agent for the mask checks.
		NavMeshAgent agent = m.AddComponent<Marker>().follower = conway.GetComponent<NavMeshAgent>();
		// The mask starts at the opposite of the expected value, so the check after Go shows the
		// outro set it: 15 with the archivists, 7 without.
		agent.walkableMask = archivists ? 7 : 15;
		string[] places = "IntroEndPosition IntroStartPosition ShackInsidePositionShannon ShackOutsidePositionShannon ShackOutsidePosition IntroEndPositionShannon".Split(' ');
		// Each place gets its own spot, V(i − 2, 6 + i): IntroEndPosition at (−2, 0, 6),
		// IntroStartPosition at (−1, 0, 7), and so on.
		for (int i = 0; i < places.Length; i++) Obj(places[i], V(i - 2, 6 + i));
		var outro = Add<ElkhornValleyOutro>("Outro");
		(outro.conway, outro.shannon, outro.shack, outro.shackActor, outro.nonArchiveConversation) = (conway, shannon, Obj("Shack").transform, Add<Actor>("ShackDoor"), Line("We made it out."));
		Go(archivists ? "elkhorn-mine-heard-about-archivists" : "");
		Cursors(Hide);
		True(!companion.enabled && Var("conway-limp") == "true");
		True(outro.shack.gameObject.activeSelf == archivists && outro.shackActor.suppress != archivists);
		Equal(archivists ? 15 : 7, agent.walkableMask);
		// Places.P looks a marker up by name and throws for an unknown one, as the last check
		// shows.
		Func<string, Vector3> P = Places.P;
		// After 5.1 s the marker has been led to IntroEndPosition.
		Host.Run(5.1f);
		Near(P("IntroEndPosition"), Marker.main.transform.position);
		Fire("leaving-area");
		Equal("true", Var("elkhorn-mine-complete"));
		if (archivists)
		{
			Host.Run(5);
			Cursors(GameCursor);
			Fire("shannon-exits-mine-to-shack");
			Near(P("IntroStartPosition"), shannon.transform.position);
			Near(P("ShackInsidePositionShannon"), shannon.agent.destination);
			// Moving Shannon and firing the event again shows she is placed at the mine exit only
			// the first time.
			shannon.transform.position = V(9, 9);
			Fire("shannon-exits-mine-to-shack");
			Near(V(9, 9), shannon.transform.position);
			Fire("shack-conversation-end");
			// In the shack Shannon is held still and becomes the companion.
			True(shannon.platform.mobility == 0 && outro.shackActor.suppress && Var("shannon-companion") == "true");
			Near(P("ShackOutsidePositionShannon"), shannon.agent.destination);
			Near(P("ShackOutsidePosition"), Marker.main.transform.position);
			// The companion switches back on between 2.9 s and 3.1 s after the shack conversation
			// ends.
			Host.Run(2.9f);
			False(companion.enabled);
			Host.Run(0.2f);
			True(companion.enabled);
			return;
		}
		// Without the shack, Shannon starts moving between 14.8 s and 15 s after leaving-area.
		Host.Run(14.8f);
		False(shannon.isMoving);
		Host.Run(0.2f);
		True(shannon.isMoving);
		True(Host.RunUntil(() => companion.enabled, 15));
		Cursors(GameCursor);
		True(Actor.suppressAll && !Marker.main.unlocked);
		// The surface line is anchored two units above Shannon.
		See("We made it out.", shannon.transform.position + Vector3.up * 2);
		Fire("surface-conversation-end");
		True(Marker.main.unlocked && !Actor.suppressAll && Var("shannon-companion") == "true");
		Throws<Exception>(() => P("Nowhere"));
	}

	[Fact]
	public void OutroWindEasesOutInTheShackAndBack()
	{
		// Fixed 0.05 s frames keep the long fades below on predictable values.
		Host.FrameTime = 0.05f;
		Boot();
		var s = Add<ElkhornValleyOutroSounds>("Sounds");
		(s.wind, s.music) = (Host.CreateAudioClip("Wind", 5), Host.CreateAudioClip("Music", 300));
		Go();
		AudioSource wind = Playing(s.wind), music = Playing(s.music);
		True(wind.loop && !music.loop && music.isPlaying);
		// The wind starts looping at 0.4 and the one-shot music at 0.35.
		Equal(new[] { 0.4f, 0.35f }, new[] { wind.volume, music.volume });
		Fire("enter-shack");
		// Twenty seconds after entering the shack the wind is down to about 0.15; 205 s later it
		// is nearly silent, and 20 s after that it is back between 0.2 and 0.3.
		Host.Run(20);
		Equal(0.15f, wind.volume, 2);
		Host.Run(205);
		True(wind.volume < 0.01f);
		Host.Run(20);
		InRange(wind.volume, 0.2f, 0.3f);
	}

	[Fact]
	public void ConwayLimpsByTheWalkCycle()
	{
		Levels.MainCamera();
		// The extra clips become ConwayIdleLimp and ConwayWalkLimp.
		var c = Char("Conway", V(0, 0), "IdleLimp", "WalkLimp");
		var steps = c.gameObject.AddComponent<CharacterFootsteps>();
		// Only "dirt" and "limp" exist, and the limp condition must pick "limp".
		foreach (string n in new[] { "dirt", "limp" }) steps.footstepCollections.Add(new CharacterFootstepCollection { name = n });
		var limp = c.gameObject.AddComponent<ConwayLimp>();
		(limp.skinnedMeshRenderer, limp.meshWithHat, limp.meshWithoutHat) = (Add<SkinnedMeshRenderer>("Body", c), new Mesh(), new Mesh());
		Go("conway-limp");
		var p = c.platform;
		AnimationState idle = limp.idleState, walk = limp.walkState;
		// While limping Conway wears the mesh without the hat.
		Same(limp.meshWithoutHat, limp.skinnedMeshRenderer.sharedMesh);
		// The limp states run on layers 20 and 11 with speed 0, so their time is set from the walk
		// cycle rather than played.
		True(idle.enabled && walk.enabled && idle.layer == 20 && walk.layer == 11 && idle.speed == 0 && walk.speed == 0);
		Equal(new[] { 0, 5, 1.8f, 0.5f, 1 }, new[] { p.mobility, p.maxSpeed, p.walkAnimationSpeed, p.autoRotateThreshold, idle.weight });
		Equal("limp", steps.currentFootstepCollection.name);
		// Three quarters into the walk cycle the minimum speed is 2; a quarter in it is 1, and the
		// limp walk state is kept in step with the platform's walk time.
		p.walkState.normalizedTime = 0.75f;
		Host.Step();
		Equal(2, p.minSpeed);
		p.walkState.normalizedTime = 0.25f;
		Host.Step();
		True(p.minSpeed == 1 && walk.normalizedTime == p.walkState.normalizedTime);
		// conway-limp-off puts the hat back, drops both limp states to weight 0, and restores
		// minimum speed 2 and rotate threshold 1.
		Fire("conway-limp-off");
		True(limp.skinnedMeshRenderer.sharedMesh == limp.meshWithHat && !idle.enabled && !walk.enabled);
		Equal(new[] { 2, 5, 1.8f, 1, 0, 0 }, new[] { p.minSpeed, p.maxSpeed, p.walkAnimationSpeed, p.autoRotateThreshold, idle.weight, walk.weight });
	}

	[Fact]
	public void FootGlowStaysFlatUnderTheFoot()
	{
		var sk = Obj("Skeleton", V(1, 1)).AddComponent<ConwaySkeleton>();
		// The skeleton stands at (1, 0, 1), turned 90° about y, so local and world axes differ.
		sk.transform.rotation = Quaternion.Euler(0, 90, 0);
		(sk.foot, sk.footGlow) = (Obj("Foot", V(1.2f, 0.5f, 0.4f), sk).transform, Obj("Glow", V(1.4f, 1, 0.1f), sk).transform);
		Levels.Wake();
		Host.Step();
		Vector3 glow = sk.footGlow.localPosition;
		// V(0.3, −0.5, 0.2) adds (0.3, 0.2, −0.5); the glow follows only in local x and z, (0.3,
		// 0, −0.5), keeping its height.
		sk.foot.localPosition += V(0.3f, -0.5f, 0.2f);
		Host.Step();
		Near(glow + V(0.3f, -0.5f), sk.footGlow.localPosition);
	}

	[Fact]
	public void CellphoneRevealBuildsWhileHiddenBehindShannon()
	{
		Levels.MainCamera().transform.position = V(0, -10, 1);
		var phone = Add<ElkhornMineRemainsCellphone>("Phone");
		(phone.glow, phone.lines, phone.shannon) = (Art("Glow", phone), Art("Lines", phone), Obj("Shannon").transform);
		phone.glow.position = V(0, 2, 1);
		phone.lines.renderer.material.SetFloat("_Albedo", 0.6f);
		// Shannon faces −z, toward the camera at z −10, with the phone glow behind her at (0, 1,
		// 2).
		phone.shannon.forward = -Vector3.forward;
		(phone.cameraControl, phone.minDistance, phone.maxDistance) = (Add<CameraControl>("Control", Obj("Rig").transform), -4, -10);
		var waves = Art("Waves").gameObject.AddComponent<ElkhornMineRemainsWaves>();
		waves.origin = phone.glow;
		var sound = Add<AudioSource>("PhoneSound").gameObject.AddComponent<ElkhornMineRemainsShannonPhoneSounds>();
		(sound.phoneTransform, sound.waves, sound.phone, sound.distortedDialTone) = (phone.glow, waves, phone, Add<AudioSource>("DialTone"));
		Levels.Wake();
		Host.Run(10);
		float h = phone.hiddenTime, amp = waves.totalAmplitude;
		// Ten seconds hidden give about 0.2; with h 0.2 the camera sits near Lerp(−10, −4, 0.2) =
		// −8.8, the lines' albedo is 0.48, the amplitude 0.4 and the dial tone 0.4 × 0.4 × 0.1 =
		// 0.016.
		Equal(0.2f, h, 2);
		InRange(phone.cameraControl.transform.localPosition.z - Mathf.Lerp(-10, -4, h), -0.05f, 0.05f);
		Equal(0.6f * (1 - h), phone.lines.renderer.material.GetFloat("_Albedo"), 5);
		Equal(2 * h, amp, 3);
		Equal(amp, waves.renderer.material.GetFloat("_Amp"));
		// The shader origin is the glow's world position with w 1.
		Equal(new Vector4(0, 1, 2, 1), waves.renderer.material.GetVector("_Origin"));
		Near(phone.glow.position, sound.transform.position);
		Equal(amp * amp * 0.1f, sound.distortedDialTone.volume, 5);
		// Turning Shannon to face +z brings the hidden time back to nearly 0 within a second.
		phone.shannon.forward = Vector3.forward;
		Host.Run(1);
		True(phone.hiddenTime < 0.005f);
	}

	[Fact]
	public void CursorRidesTheBridge()
	{
		Levels.MainCamera().transform.position = V(0, -10, 0);
		Add<InputManager>("_InputManager");
		Add<Cursor>("Cursor");
		var bridge = Add<BoxCollider>("Bridge").gameObject.AddComponent<ElkhornMineRemainsBridge>();
		bridge.transform.localScale = Vector3.one * 2;
		// The mouse starts at the centre of the screen, over the bridge, which is scaled 2 and
		// sits at the origin in front of the camera.
		Host.MoveMouse(Screen.width / 2f, Screen.height / 2f);
		Go();
		Host.Step();
		True(Cursor.main.screenSpace);
		bridge.transform.position = V(0.5f, 0, 0.3f);
		Host.Step();
		Vector3 v = Camera.main.WorldToViewportPoint(bridge.transform.position);
		// While the mouse is on the bridge, the cursor follows the bridge's viewport point with z
		// dropped.
		Near(new Vector3(v.x, v.y, 0), Cursor.main.screenPosition);
		// With the mouse moved to the corner, off the bridge, the cursor leaves screen space
		// within two steps.
		Host.MoveMouse(0, 0);
		Host.Step(2);
		False(Cursor.main.screenSpace);
	}

	/// <summary>
	/// The flag sets the stopped condition; the timeout scales every wait after the truck drives
	/// on, 10 or 40 s.
	/// </summary>
	[Theory]
	[InlineData(false, 10)]
	[InlineData(true, 40)]
	public void ElkhornZeroStopsTalksAndDrivesOn(bool stopped, float timeout)
	{
		Host.FrameTime = 0.05f;
		Boot(true);
		// Both sources start at 0.5; LocalSound tags them "truck" and "mine-sounds" so the scene
		// can fade each one.
		var sounds = new[] { "truck", "mine-sounds" }.Select(tag => { var s = Add<AudioSource>(tag); s.volume = 0.5f; s.gameObject.AddComponent<LocalSound>().tags.Add(tag); return s; }).ToArray();
		var zero = Add<ElkhornZero>("ElkhornZero");
		var dolly = Add<ElkhornZeroCamera>("Dolly");
		AnimationState clip = Clip(zero, "ElkhornZeroStopAndGo"), dollyClip = Clip(dolly, "ElkhornZeroCamera");
		var truck = zero.truck = Add<ElkhornZeroTruck>("Truck");
		(truck.body, truck.hazards, truck.hazardsLight, truck.hazardsTimeScale) = (Art("Body", truck), Art("Hazards", truck), Add<Light>("Light"), 2);
		(zero.truckDialogPosition, zero.conversation, zero.truckHazardsIntensity) = (Obj("TalkHere", V(3, 4, 2)).transform, Line("Is this the way?"), 0.8f);
		Go(stopped ? "underworld-stopped-at-elkhorn-zero" : "");
		// The hazards: reset to 1 each 0.5 s, falling by 2 a second, scaled by the animated intensity.
		Host.Step(5);
		// With 0.05 s frames, 0.4 and 0.9 match 1 − 2 × 0.3 and 1 − 2 × 0.05, that is 0.3 s into
		// the wave and 0.05 s after its reset at 0.5 s.
		Equal(0.4f * 0.4f, truck.hazardsLight.intensity, 4);
		Equal(0.64f, truck.hazards.renderer.material.GetFloat("_Albedo"), 4);
		Host.Step(5);
		Equal(0.4f * 0.9f, truck.hazardsLight.intensity, 4);
		Equal(Shake(0.008f), truck.body.localPosition.z, 5);
		Renderer cursor = Cursor.main.renderer;
		// The stop-and-go clip runs at half speed, the dolly at 0.025, and the mine sounds stay
		// silent at first.
		Equal(new[] { 0.5f, 0.025f, 0 }, new[] { clip.speed, dollyClip.speed, sounds[1].volume });
		True(!cursor.enabled && Var("underworld-saw-elkhorn-zero") == "true");
		// Entering halves the truck sound from 0.5 to 0.25 within a second.
		zero.SendMessage("OnTruckEnter");
		Host.Run(1);
		Equal(0.25f, sounds[0].volume, 2);
		zero.SendMessage("OnTruckStop");
		Host.Step();
		// At the stop the clip pauses and the cursor shows for the conversation, which is anchored
		// at TalkHere.
		True(cursor.enabled && clip.speed == 0);
		See("Is this the way?", zero.truckDialogPosition.position);
		Fire("start-driving");
		Host.Step();
		// Driving on hides the cursor, restores speed 0.5 and enables the dolly clip.
		True(!cursor.enabled && clip.speed == 0.5f && dollyClip.enabled);
		Host.Run(timeout / 4);
		// A quarter of the timeout later the truck is still near 0.25; after half of it the truck
		// is silent, and only the stopped run has mine sounds, near 0.17, about a third of the 0.5
		// base.
		Equal(0.25f, sounds[0].volume, 1);
		Host.Run(timeout / 4 + 0.1f);
		// The truck faded out; the mine sounds fade in from 10 s over 30 s.
		Equal(new[] { 0, stopped ? 0.17f : 0 }, sounds.Select(s => (float)Math.Round(s.volume, 2)));
		bool dollyEnd = false;
		EventManager.AddEventListener("dolly-end", () => dollyEnd = true);
		// OnDollyEnd raises dolly-end at once but loads no level yet.
		dolly.SendMessage("OnDollyEnd");
		True(dollyEnd && Application.loadedLevelName == "");
		// The dolly ends parked at local x 1000 within half the timeout.
		True(Host.RunUntil(() => dolly.transform.localPosition.x == 1000, timeout / 2));
		False(dollyClip.enabled);
		// The save already names Underworld, and the level loads within 2.2 s.
		SaveGame.LoadOrCreateSaveGame();
		Equal("Underworld", Var("current-scene-name"));
		True(Host.RunUntil(() => Application.loadedLevelName == "Underworld", 2.2f));
	}
}
