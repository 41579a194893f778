/*
 * Tests for the bureau scene's scripts. Each test builds its objects in code, wakes them and steps
 * simulated time, then asserts on material floats, shader globals, game variables, audio sources
 * and heard events. Scene must run first in every test, because it fills the state and lighting
 * fields and adds the audio manager that Playing reads. Organ adds the organ room to that setup.
 * It also registers listeners that append each organ event to heard in firing order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using static Xunit.Assert;

public class BureauTests : GameTest
{
	/// <summary>
	/// Organ event names in the order they fired, appended only by the listeners Organ registers.
	/// </summary>
	readonly List<string> heard = new List<string>();
	GameStateManager state;
	BureauLighting lighting;
	Camera cam;
	Actor[] observe, back;
	BureauMusician musician;
	CameraControl shot;
	Marker marker;
	AudioClip organMusic;

	/// <summary>
	/// A ground-plane point: x and z are given and y is zero.
	/// </summary>
	static Vector3 V(float x, float z) => new Vector3(x, 0, z);

	static GameObject Obj(string name, Vector3 at = default, GameObject parent = null)
	{
		// Objects without a parent are made through Levels.Root, and parented ones are plain
		// objects moved under their parent; the position is set after parenting, so it is a world
		// position.
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	// An object with a renderer and, unless T is the renderer, that script.
	static T Lit<T>(string name, Vector3 at = default, GameObject parent = null) where T : Component
	{
		var r = Obj(name, at, parent).AddComponent<MeshRenderer>();
		return r as T ?? r.gameObject.AddComponent<T>();
	}

	static float Albedo(Component c) => c.renderer.material.GetFloat("_Albedo");

	/// <summary>
	/// Rounding to two decimals lets exact array equality pass despite floating-point drift.
	/// </summary>
	static float[] R(IEnumerable<float> values) => values.Select(v => System.MathF.Round(v, 2)).ToArray();

	// The bureau's managers: game state (with these variables true), camera, audio and lighting.
	void Scene(params string[] vars)
	{
		state = GameState();
		cam = Levels.MainCamera();
		Levels.Root("_AudioManager").AddComponent<AudioManager>();
		lighting = Levels.Root("Lighting").AddComponent<BureauLighting>();
		// Variables are stored as the string true, which Is reads back through ToBoolean.
		foreach (string v in vars) state.SetGameVar(v, "true");
	}

	/// <summary>
	/// Wakes everything made so far, then runs two frames so start-up work is done before any
	/// assertion.
	/// </summary>
	static void Go() { Levels.Wake(); Step(2); }

	static void Fire(string e) => EventManager.TriggerEvent(e);

	bool Is(string key, bool value) => state.GetGameVar(key).ToBoolean() == value;

	static GameObject Player(Vector3 at)
	{
		var p = Obj("Player", at);
		p.tag = "Player";
		p.AddComponent<BoxCollider>();
		return p;
	}

	static T Trigger<T>(string name, Vector3 at) where T : Component
	{
		var box = Obj(name, at).AddComponent<BoxCollider>();
		box.size = Vector3.one * 4;
		box.isTrigger = true;
		return box.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Actor i is named name plus i and placed at x i, z 20: Actors("Observe", 2) gives Observe0 at
	/// (0, 0, 20) and Observe1 at (1, 0, 20).
	/// </summary>
	static Actor[] Actors(string name, int n, GameObject parent = null) => Enumerable.Range(0, n).Select(i => Obj(name + i, V(i, 20), parent).AddComponent<Actor>()).ToArray();

	/// <summary>
	/// True when every actor in every set is suppressed; an empty set counts as suppressed.
	/// </summary>
	static bool Off(params Actor[][] sets) => sets.All(s => s.All(a => a.suppress));

	/// <summary>
	/// Picks the last AudioManager source holding the clip, so a replayed clip yields its latest
	/// source; it throws if no source holds the clip.
	/// </summary>
	static AudioSource Playing(AudioClip clip) => AudioManager.instance.GetComponents<AudioSource>().Last(s => s.clip == clip);

	static void Anim(GameObject go, params string[] clips)
	{
		var a = go.AddComponent<Animation>();
		// Each clip gets a state of length 2 that loops.
		foreach (string c in clips) AddAnimationState(a, c, 2).wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// Calls the single-field Set once per name, with the value make builds from that name.
	/// </summary>
	static void Set(object target, string[] fields, System.Func<string, object> make) { foreach (string f in fields) Set(target, f, make(f)); }

	[Fact]
	public void LightingSetsTheGlobalsAndTheVisibleRenderers()
	{
		Scene();
		// The blend drives the expected values: the sign, ranging 0.2 to 1, expects 0.2 + 0.25 ×
		// 0.8 = 0.4, and the lamp glow expects the blend itself, 0.25.
		lighting.blend = 0.25f;
		var mixed = Lit<BureauLightingBlend>("Sign", V(0, 5));
		mixed.minIntensity = 0.2f;
		mixed.maxIntensity = 1;
		var files = Obj("Files").AddComponent<BureauFiles>();
		files.lampGlow = Lit<Renderer>("Glow", V(0, 5), files.gameObject).transform;
		var lit = new Component[] { Lit<BureauLightingBackground>("Wall", V(0, 5)), Lit<BureauLightingForeground>("Desk", V(0, 5)), Lit<BureauLightingBackground>("Door", V(0, -5)), mixed, files.lampGlow };
		Go();
		// The order is Wall, Desk, Door, Sign, Glow, then the foreground and background globals;
		// Desk matches the foreground 0.85, Wall matches the background 0.55, and Door, the only
		// one at z -5, expects 0.
		Equal(new[] { 0.55f, 0.85f, 0, 0.4f, 0.25f, 0.85f, 0.55f }, R(lit.Select(Albedo).Append(GlobalFloat("_BureauForegroundIntensity")).Append(GlobalFloat("_BureauBackgroundIntensity"))));
		lighting.StartTransition(1, 2);
		Run(1);
		// Going from 0.25 towards 1 over 2 s, the test expects 0.75 after 1 s, a rate of 0.5 per
		// second, and a full blend with the transition flag cleared just after 2 s.
		Equal(0.75, lighting.blend, 0.02);
		Run(1.1f);
		True(lighting.blend > 0.9999f && !lighting.transition);
		lighting.StartTransition(0, 4);
		Run(1);
		// Clearing holds the blend where it is: it fell from 1 to 0.75 in the first second, and
		// the glow still reads 0.75 a second later.
		lighting.ClearTransition();
		Run(1);
		Equal(0.75, Albedo(files.lampGlow), 0.02);
	}

	// The organ room: camera rig, marker, organ trigger with its actors, musician and organ sound.
	void Organ(params float[] chords)
	{
		var rig = Levels.Root("CameraRig");
		cam.gameObject.AddComponent<CameraDriver>().rig = rig.AddComponent<CameraRig>();
		foreach (string n in new[] { "Balcony", "Organ" })
		{
			shot = Obj(n, V(0, 2), rig).AddComponent<CameraControl>();
			shot.lookAt = Obj("Focus", V(0, 9), shot.gameObject).transform;
			// Layer is the name length minus 7 and weight is one minus that: Balcony gets layer 0
			// and weight 1, Organ gets layer -2 and weight 3. The shot field keeps the Organ
			// control, which is made last.
			shot.weight = 1 - (shot.layer = n.Length - 7);
		}
		var m = Obj("Marker");
		Anim(m, "Marker", "MarkerHit");
		Lit<Renderer>("Ring", default, m);
		Obj("StakeHalo", default, m);
		marker = m.AddComponent<Marker>();
		// The trigger box is 4 wide and centred at z 10, so a player at z 0 is outside it and one
		// at z 10 is inside.
		var organ = Trigger<BureauOrganInteraction>("OrganTrigger", V(0, 10));
		observe = organ.organActors = Actors("Observe", 2);
		back = organ.balconyActors = Actors("Return", 1);
		var mus = Obj("Musician", V(0, 12));
		Anim(mus, "Grilling", "EatMorsel", "BureauMusicianPlayingChords", "BureauMusicianPlayingHold", "Turning");
		musician = mus.AddComponent<BureauMusician>();
		Set(musician, new[] { "grillTongs", "chest" }, f => Obj(f, default, mus).transform);
		Set(musician, new[] { "grillSmoke", "grillFood", "fishingGear" }, f => Obj(f).transform);
		var sound = Obj("OrganPipes").AddComponent<BureauMusicianSound>();
		sound.organMusic = organMusic = CreateAudioClip("Organ", 300);
		sound.chordChangeTimes = chords;
		foreach (string n in new[] { "viewing-organ", "before-start-pipe-organ", "disable-cursor", "organ-chord-change", "start-pipe-organ", "enable-cursor", "stop-pipe-organ" })
			EventManager.AddEventListener(n, () => heard.Add(n));
	}

	[Fact]
	public void WatchingTheOrganistPlaysTheWholePerformance()
	{
		// A fixed 0.05 s frame keeps the run lengths below on the same frame boundaries every run.
		FrameTime = 0.05f;
		Scene("bureau-musician");
		Organ(1, 2, 3);
		var player = Player(V(0, 0));
		AnimationState eat = musician.animation["EatMorsel"], chords = musician.animation["BureauMusicianPlayingChords"];
		Go();
		// Before the player arrives, both actor sets are suppressed and the musician is eating;
		// eating stops by 5.1 s and resumes within the next 7.3 s.
		True(Off(observe, back) && eat.enabled);
		Run(5.1f);
		False(eat.enabled);
		True(RunUntil(() => eat.enabled, 7.3f));
		player.transform.position = V(0, 10);
		Step(2);
		DoesNotContain(observe, a => a.suppress);
		Fire("observe-organ");
		// Observing suppresses all actors, locks the marker and suppresses the organ actors.
		True(Actor.suppressAll && !marker.unlocked && Off(observe));
		Run(5.5f);
		// At 5.5 s the Organ shot's weight reads 1 and nothing has been heard yet; the first three
		// events arrive in the next 0.6 s.
		True(shot.weight == 1 && heard.Count == 0);
		Run(0.6f);
		Equal(new[] { "viewing-organ", "before-start-pipe-organ", "disable-cursor" }, heard);
		True(!back[0].suppress && Is("bureau-listened-to-organist", true));
		Run(10);
		Equal(1, lighting.blend, 1e-3);
		Run(9);
		// The performance has now begun: the tongs are hidden by zero scale and the organ clip is
		// playing.
		True(musician.isPerforming && Actor.suppressAll && musician.grillTongs.localScale == Vector3.zero && Playing(organMusic).isPlaying);
		Run(2.5f);
		// Chord times 1, 2 and 3 give two changes by this point; the third comes much later, as
		// the next checks show.
		True(chords.weight > 0.5f && heard.Count(h => h == "organ-chord-change") == 2);
		Run(2.5f);
		True(heard.Contains("enable-cursor") && !Actor.suppressAll);
		Run(251.8f);
		// The piece is still playing 251.8 s later and stops within the following 0.2 s.
		True(musician.isPerforming && !heard.Contains("stop-pipe-organ") && heard.Count(h => h == "organ-chord-change") == 3);
		Run(0.2f);
		True(!musician.isPerforming && heard.Last() == "stop-pipe-organ");
		Run(3.8f);
		Equal(1, lighting.blend, 1e-3);
		Run(5.3f);
		// After the piece ends, the blend stays at 1 for 3.8 s and reaches 0 within 5.3 s more,
		// and the tongs are shown again.
		True(lighting.blend < 1e-3 && musician.grillTongs.localScale == Vector3.one);
		Fire("return-to-balcony");
		True(Off(observe, back));
		Run(5.5f);
		// Returning brings the Organ shot's weight to 0 by 5.5 s, and the marker unlocks 0.6 s
		// after that.
		Equal(0, shot.weight);
		Run(0.6f);
		True(marker.unlocked && !Off(observe));
		// Once listened to, viewing the organ only releases the actors; the musician comes and goes.
		Actor.suppressAll = true;
		// With bureau-listened-to-organist set, viewing only releases the actors: the lighting
		// stays at 0 and start-pipe-organ is not heard again.
		Fire("viewing-organ");
		Run(20);
		True(!Actor.suppressAll && lighting.blend == 0 && heard.Count(h => h == "start-pipe-organ") == 1);
		Fire("musician-exit");
		// Exit hides the musician along with the smoke and the fishing gear; enter shows the
		// musician and the grill food.
		False(musician.gameObject.activeSelf || musician.grillSmoke.gameObject.activeSelf || musician.fishingGear.gameObject.activeSelf);
		Fire("musician-enter");
		True(musician.gameObject.activeSelf && musician.grillFood.gameObject.activeSelf);
		// Leaving the trigger suppresses both actor sets again.
		player.transform.position = V(0, 0);
		Step(2);
		True(Off(observe, back));
	}

	[Fact]
	public void RecordPlayerSkipsAndPlaysAgainOnReset()
	{
		Scene();
		var rp = Obj("RecordPlayer").AddComponent<BureauRecordPlayer>();
		// The normal clip is 10 long and the skipping clip is 2 long.
		AudioClip normal = rp.normalRecordPlayerClip = CreateAudioClip("Record", 10), skipping = rp.skippingRecordPlayerClip = CreateAudioClip("Skip", 2);
		var actor = rp.recordPlayerActor = Actors("Record", 1)[0];
		actor.gameObject.AddComponent<EventAction>().condition = "bureau-record-is-skipping";
		Go();
		AudioSource n = Playing(normal), k = Playing(skipping);
		// Checks both volumes exactly, and checks that the skipping variable is true exactly when
		// the skip clip is audible.
		bool Skips(float normalVolume, float skipVolume) => n.volume == normalVolume && k.volume == skipVolume && Is("bureau-record-is-skipping", skipVolume > 0);
		// Both clips play from the start, but silently.
		True(n.isPlaying && k.isPlaying && Skips(0, 0));
		Fire("elevator-arrive-5");
		Run(0.2f);
		// Arriving at floor 5 starts the skip at 0.5 volume, with no icon on the actor yet.
		True(Skips(0, 0.5f) && actor.modal.icons.Count == 0);
		Fire("reset-record-player");
		Run(1.1f);
		// A reset switches to the normal clip, restarted near time 0.
		True(Skips(0.5f, 0) && n.time < 0.2f);
		// The normal record still plays 97.9 s after the reset and has switched back to skipping
		// by 100.1 s, now showing one icon.
		Run(96.8f);
		True(Skips(0.5f, 0));
		Run(2.2f);
		True(Skips(0, 0.5f) && actor.modal.icons.Count == 1);
		Fire("reset-record-player");
		Run(1.1f);
		Fire("elevator-select");
		Run(99);
		// elevator-select after a reset leaves both clips silent 99 s later.
		True(Skips(0, 0));
		// The organ suppresses the record actor while it plays and releases the actor when it
		// stops.
		Fire("start-pipe-organ");
		bool was = actor.suppress;
		Fire("stop-pipe-organ");
		True(was && !actor.suppress);
	}

	[Fact]
	public void HermitCrabsComeWithTheOrganAndWalkWithinTheirRanges()
	{
		Scene();
		// With blend 0.25, the crab albedo global is expected at 0.75.
		lighting.blend = 0.25f;
		var m = Obj("CrabManager").AddComponent<BureauCrabManager>();
		var actors = Obj("CrabActors");
		m.actorTransform = actors.transform;
		Actor[] lounge = m.loungeCrabActors = Actors("Lounge", 2, actors), port = m.portCrabActors = Actors("Port", 1, actors);
		m.crabTransform = Obj("Crabs").transform;
		var crab = Obj("Crab", default, m.crabTransform.gameObject).AddComponent<BureauCrab>();
		Set(crab, new[] { "crabBase", "crabLegs", "crabShell" }, f => Obj(f, default, crab.gameObject).transform);
		crab.maxSpeed = 1;
		crab.xRange = new Vector2(-1, 2);
		crab.zRange = new Vector2(3, 6);
		Go();
		// The crabs and their actors stay hidden until the organ starts.
		False(crab.gameObject.activeInHierarchy || actors.activeSelf);
		Equal(0.75f, GlobalFloat("_BureauCrabAlbedo"));
		Fire("start-pipe-organ");
		True(crab.gameObject.activeInHierarchy && actors.activeSelf && Is("bureau-hermit-crabs", true));
		Run(5.1f);
		// After 5.1 s, the first lounge actor and the port actor are free; cycling frees the
		// second lounge actor instead and suppresses the port actor.
		True(!lounge[0].suppress && lounge[1].suppress && !port[0].suppress);
		Fire("cycle-crab-actor");
		Run(5.1f);
		True(lounge[0].suppress && !lounge[1].suppress && port[0].suppress);
		// 200 positions sampled every 0.1 s must stay within x -1 to 2 and z 3 to 6, take more
		// than 10 distinct x values, and leave the legs rotated.
		var at = Enumerable.Range(0, 200).Select(i => { Run(0.1f); return crab.transform.position; }).ToList();
		True(at.All(p => p.x >= -1 && p.x <= 2 && p.z >= 3 && p.z <= 6) && at.Select(p => p.x).Distinct().Count() > 10 && crab.crabLegs.localEulerAngles.z != 0);
	}

	[Fact]
	public void BearsGazeAroundAndWatchThePlayerWithinTheirTurn()
	{
		Scene();
		// The room trigger box is 4 wide at (-10, 0, 2); the player starts 12 units south of it.
		var m = Trigger<BureauBearManager>("BearRoom", V(-10, 2));
		m.pointsOfInterest = new[] { Obj("Shelf", new Vector3(5, 6, 10)).transform };
		m.bears = new[] { "Bear", "Cub" }.Select(n => Obj(n).AddComponent<BureauBear>()).ToArray();
		// head becomes a child one unit up, and its parent, the bear's own object, gets the
		// looping BearIdle state.
		foreach (var bear in m.bears) Anim((bear.head = Obj("Head", Vector3.up, bear.gameObject).transform).parent.gameObject, "BearIdle");
		// The cub looks at its own rug, while the first bear uses the manager's shelf.
		m.bears[1].pointsOfInterest = new[] { Obj("Rug", V(-1, 1)).transform };
		var p = Player(V(-10, -10));
		// The face is a child of the player at height 1.6, so it moves with the player.
		p.AddComponent<CharacterManager>().focus = Obj("Face", new Vector3(-10, 1.6f, -10), p).transform;
		// Each head's yaw in hundreds of degrees.
		float[] Yaws() => R(m.bears.Select(b => System.MathF.Atan2(b.head.forward.x, b.head.forward.z) * Mathf.Rad2Deg / 100));
		Go();
		Run(8);
		// Heads turn in yaw only: the shelf is higher than the head, yet forward has no y.
		True(m.bears[0].head.forward.y == 0);
		// Yaw is 0 along +z and positive towards +x: the shelf at x 5, z 10 gives atan2(5, 10) ≈
		// 26.6°, read as 0.27, and the rug at x -1, z 1 gives -45°, read as -0.45.
		Equal(new[] { 0.27f, -0.45f }, Yaws());
		p.transform.position = V(-10, 2);
		Run(8);
		// In the room the face sits at x -10, z 2, about -79°, yet the first bear is expected at
		// -45°, so its turn is bounded; the cub stays on its rug.
		Equal(new[] { -0.45f, -0.45f }, Yaws());
		p.transform.position = V(-10, -10);
		Run(8);
		// Once the player leaves, the first bear returns to the shelf.
		Equal(0.27f, Yaws()[0]);
	}

	[Fact]
	public void BarrierHypnotisesOnceAndItsLightsAlternate()
	{
		Scene();
		// The 60-long hypno clip sits on the barrier trigger at z 10; the 1-long click clip feeds
		// the lights' four sources and the global clicks sound.
		AudioClip hypno = Trigger<BureauBarrierHypnosis>("Barrier", V(0, 10)).hypnoClickClip = CreateAudioClip("Hypno", 60), click = CreateAudioClip("Clicks", 1);
		var p = Player(V(0, 0));
		var l = Obj("BarrierLights").AddComponent<BureauBarrierLights>();
		l.alternateRate1 = 1;
		l.alternateRate2 = 1.5f;
		string[] lamps = { "light1", "light2", "light3", "light4", "lightGlow1", "lightGlow2", "lightGlow3", "lightGlow4" };
		Set(l, lamps, f => Lit<Renderer>(f, default, l.gameObject).transform);
		Set(l, new[] { "audioLeftOne", "audioLeftTwo", "audioRightOne", "audioRightTwo" }, f => { var a = Obj(f, default, l.gameObject).AddComponent<AudioSource>(); a.clip = click; return a; });
		Go();
		// The hypnosis is expected to duck and then restore this 0.8-volume sound, tagged clicks.
		AudioManager.PlayClip(click, true, 0.8f).tags.Add("clicks");
		float[] Glows() => R(lamps.Select(n => Albedo(l.transform.Find(n))));
		Step(43);
		// After 43 frames the lamps alternate in pairs: lights 1 and 3 at 0.2, lights 2 and 4 at
		// 0.5, glows 1 and 3 at 0, glows 2 and 4 at 0.5.
		Equal(new[] { 0.2f, 0.5f, 0.2f, 0.5f, 0, 0.5f, 0, 0.5f }, Glows());
		Run(0.3f);
		True(l.audioLeftOne.isPlaying && !l.audioLeftTwo.isPlaying && Glows()[0] == 1);
		// Inside the trigger, the start is not logged within 0.9 s but has been by 1.1 s.
		p.transform.position = V(0, 10);
		Run(0.9f);
		DoesNotContain("hypno start", Log);
		Run(0.2f);
		AudioSource hs = Playing(hypno), cs = Playing(click);
		Run(15);
		// The hypnosis at full volume silences the clicks, which fade back in: just above 0 at 36
		// s and back at 0.8 by 51 s.
		True(hs.volume == 1 && cs.volume == 0);
		Run(21);
		True(cs.volume > 0 && cs.volume < 0.1f);
		Run(15);
		True(cs.volume == 0.8f && hs.isPlaying);
		// A single log line and a single hypno source show that it starts only once.
		Single(Log, "hypno start");
		Single(AudioManager.instance.GetComponents<AudioSource>(), s => s.clip == hypno);
	}

	[Fact]
	public void PropsTurnTiltAndFlicker()
	{
		Scene();
		var fan = Obj("Fan").AddComponent<BureauFan>();
		fan.speedFactor = 90;
		var docked = Obj("Docked").AddComponent<BureauSailboat>();
		Go();
		// docked woke before bureau-visited-and-left was set, and the test expects it inactive a
		// second later; boat is made after the variable is set and wakes in the second Go.
		state.SetGameVar("bureau-visited-and-left", "true");
		var boat = Obj("Sailboat").AddComponent<BureauSailboat>();
		boat.timeScale = 0.5f;
		boat.magnitude = new Vector3(4, 0, 6);
		Go();
		Run(1);
		False(docked.gameObject.activeSelf);
		float t = Time.time;
		Vector3 tilt = boat.transform.localEulerAngles;
		// With t as the current time, the fan's yaw is t × 90 mod 360, and the boat tilts by sin(t
		// × 0.5) × 4 about x and cos(t × 0.5) × 6 about z.
		Equal(R(new[] { t * 90 % 360, Mathf.Sin(t * 0.5f) * 4, Mathf.Cos(t * 0.5f) * 6 }), R(new[] { fan.transform.localEulerAngles.y, tilt.x, tilt.z }));
		// The streetlight is constructed directly and driven only by the explicit Update calls
		// below.
		var light = new BureauStreetlight { light = Lit<Renderer>("Streetlight").transform, glow = Lit<Renderer>("StreetGlow").transform };
		light.Update(0.5f);
		True(Albedo(light.glow) == 0.5f && Albedo(light.light) == 0.6f && light.light.renderer.material.GetFloat("_Alpha") == 0.9f);
		light.Pulse();
		var glows = Enumerable.Range(0, 606).Select(i => { Step(); light.Update(0.5f); return Albedo(light.glow); }).ToList();
		// A pulse dips the glow below 0.4 within 60 frames, never below 0.35, and has it back at
		// exactly 0.5 by frame 606.
		True(glows.Take(60).Min() < 0.4f && glows.Min() >= 0.35f - 1e-4 && glows.Last() == 0.5f);
	}
}
