/*
 * Builds bureau scenes in code and drives their people through named events, timed runs, key and
 * console input, then asserts on who watches whom, which actors are suppressed, camera weights,
 * fades, game variables and level loads. Base makes the game state, input and scene managers;
 * Scene adds the marker, cursor and dialog; Bureau and Intro add the characters, triggers and
 * intro rig on top. The fields hold what these builders made, so the helpers and tests share them,
 * and a test must call Base before Bureau or Intro because both use state and cam. Listen records
 * each named event into heard as it fires, so tests can check order and count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using static Xunit.Assert;
using static MouseCursorState;

public class BureauPeopleTests : GameTest
{
	/// <summary>
	/// Grows in firing order; tests check its count, last entries or whole sequence.
	/// </summary>
	readonly List<string> heard = new List<string>();
	GameStateManager state;
	Camera cam;
	BureauIntro intro;
	AudioSource[] tagged;
	CharacterManager player, shannon;
	BureauRickInterception rick;
	Actor[] four;
	BureauReceptionist rec;
	BureauCat cat;
	BureauCarrington carrington;

	/// <summary>
	/// The second argument is z and the optional third is y. For example, V(0, 3, 8) is x = 0, z =
	/// 3, y = 8.
	/// </summary>
	static Vector3 V(float x, float z, float y = 0) => new Vector3(x, y, z);
	static float D(Component a, Transform b) => Vector3.Distance(a.transform.position, b.position);
	/// <summary>
	/// Rounds to one decimal, so fading values such as volumes and blends compare as plain numbers
	/// like 0.5.
	/// </summary>
	static float R(float f) => System.MathF.Round(f, 1);

	static GameObject O(string name, Vector3 at = default, GameObject parent = null)
	{
		// Same rule as in the bar tests: `at` is a world position, applied after any reparenting.
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	static T A<T>(string name, Vector3 at = default, GameObject parent = null) where T : Component => O(name, at, parent).AddComponent<T>();
	static void Fire(params string[] events) { foreach (string e in events) EventManager.TriggerEvent(e); }
	/// <summary>
	/// Each handler records the name it was registered for; listening to one name twice would
	/// record it twice.
	/// </summary>
	void Listen(params string[] names) { foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n)); }
	/// <summary>
	/// Null when the variable is unset; otherwise its string form, such as "true".
	/// </summary>
	string Var(string key) => state.GetGameVar(key)?.ToString();
	static void Go() { Levels.Wake(); Step(2); }
	/// <summary>
	/// A one-line conversation with no ending event.
	/// </summary>
	static TextAsset Talk(string text) => CreateTextAsset("Talk", "<talk><scene name='intro'><line>" + text + "</line></scene></talk>");

	// The game state with these variables true and the input, both kept across loads, and a scene's managers.
	void Base(params string[] vars)
	{
		state = GameState();
		// Every given variable is stored as the string "true".
		foreach (string v in vars) state.SetGameVar(v, "true");
		A<InputManager>("_InputManager");
		Scene();
	}

	// A scene's fading camera, scene changer, audio and pause menu, the marker, the cursor and the dialog.
	void Scene()
	{
		cam = Levels.FadingCamera().camera;
		Levels.SceneManagers();
		// The marker's animation states, Ring renderer and StakeHalo child are in place before the
		// Marker component is added.
		var a = A<Animation>("Marker");
		AddAnimationState(a, "Marker", 1);
		AddAnimationState(a, "MarkerHit", 1);
		A<MeshRenderer>("Ring", default, a.gameObject);
		O("StakeHalo", default, a.gameObject);
		a.gameObject.AddComponent<Marker>();
		A<Cursor>("Cursor");
		Dialogs();
	}

	/// <summary>
	/// Clip names are the object's name plus Idle, Walk and Run. Only the player gets the Player
	/// tag, a collider and a focus two units up, which the clerks and the receptionist turn toward.
	/// </summary>
	static CharacterManager Walker(string name, Vector3 at, bool player = false)
	{
		var a = A<Animation>(name, at);
		foreach (string c in new[] { "Idle", "Walk", "Run" }) AddAnimationState(a, name + c, 1);
		var go = a.gameObject;
		go.AddComponent<CharacterPlatformMovement>();
		go.AddComponent<CharacterPointOfInterest>().head = O("Head", at + Vector3.up, go).transform;
		go.AddComponent<CharacterFollower>();
		var m = go.AddComponent<CharacterManager>();
		if (!player) return m;
		go.tag = "Player";
		go.AddComponent<BoxCollider>();
		m.focus = O("Focus", at + Vector3.up * 2, go).transform;
		return m;
	}

	// A clerk facing its desk ahead (+z), with its head and idle clip; a standing one turns its torso.
	static T Clerk<T>(string name, Vector3 at) where T : BureauWorker
	{
		var a = A<Animation>(name, at);
		// Sitting clerks idle on DeskWorkerWait, all others on StandingWorkerIdle, each 4 s long.
		AddAnimationState(a, typeof(T) == typeof(BureauSittingWorker) ? "DeskWorkerWait" : "StandingWorkerIdle", 4);
		a.gameObject.AddComponent<CharacterPointOfInterest>().head = O("Head", at + Vector3.up, a.gameObject).transform;
		var w = a.gameObject.AddComponent<T>();
		// The desk target lies 2 ahead in z and 1 up from the clerk.
		Set(w, "defaultTarget", O(name + "Desk", at + V(0, 2, 1)).transform);
		if (w is BureauStandingWorker s) s.torso = O("Torso", at + Vector3.up, a.gameObject).transform;
		return w;
	}

	static T Trigger<T>(string name, Vector3 at) where T : Component
	{
		var box = A<BoxCollider>(name, at);
		// A 4-unit trigger centred on `at`: a walker within 2 units of it in x and z is inside.
		// For example, the player at z = -1 is inside a trigger at the origin, while z = -10 is
		// well outside.
		box.size = Vector3.one * 4;
		box.isTrigger = true;
		return box.gameObject.AddComponent<T>();
	}

	// The bureau's people: Conway outside Rick's trigger, Shannon with him, Rick and the runaround's four, Lula's clerk, the receptionist, the cat and Carrington.
	void Bureau(params string[] vars)
	{
		Base(vars);
		player = Walker("Conway", V(0, -10), true);
		(shannon = Walker("Shannon", V(1, -10))).gameObject.AddComponent<CharacterCompanion>().target = player;
		rick = Trigger<BureauRickInterception>("RickTrigger", V(0, 0));
		rick.rickWorker = Clerk<BureauStandingWorker>("Rick", V(2, 0));
		rick.lulaWorker = Clerk<BureauSittingWorker>("BureauDeskWorkerLula", V(-5, 5));
		rick.conversationXmlFile = Talk("Hold on there.");
		// Each actor stands at x = 3 × its name's length on z = 20, giving x = 21, 6, 15 and 12.
		// Set then fills rebeccaActor, edActor, ellenActor and lulaActor.
		four = new[] { "rebecca", "ed", "ellen", "lula" }.Select(n => A<Actor>(n, V(n.Length * 3, 20))).ToArray();
		foreach (Actor a in four) Set(rick, a.name + "Actor", a);
		rick.conwayLookTarget = O("ConwayLook", V(-5, 3)).transform;
		(rick.watchTrigger = Trigger<BureauWorkerTrigger>("Watch", V(20, 20))).workers = new BureauWorker[] { rick.lulaWorker };
		var setup = A<BureauReturnAfterCollapseSetup>("ReturnSetup");
		setup.clerkLula = rick.lulaWorker.gameObject;
		setup.actorLula = rick.lulaActor;
		// The receptionist starts on its exit endpoint at (10, 10).
		rec = Walker("Receptionist", V(10, 10)).gameObject.AddComponent<BureauReceptionist>();
		rec.enterEndpoint = O("Desk", V(5, 5)).transform;
		rec.exitEndpoint = O("Back", V(10, 10)).transform;
		rec.player = player;
		rec.receptionistActor = A<Actor>("ReceptionistActor");
		rec.bellActor = A<Actor>("BellActor");
		rec.grotesques.AddRange(new[] { A<Actor>("Grotesque1"), A<Actor>("Grotesque2") });
		(rec.bellSound = A<AudioSource>("Bell")).clip = CreateAudioClip("Ding");
		cat = A<BureauCat>("Cat");
		(carrington = A<BureauCarrington>("Carrington")).condition = "met-carrington";
	}

	// The intro's part of the bureau: the rig's shots, the camera actor on Conway, Lula's clerk, Rick and Carrington hidden, office and outside sounds.
	void Intro()
	{
		var conway = Walker("Conway", V(0, 0), true);
		var rig = Levels.Root("CameraRig");
		// The fading camera's driver follows the rig whose controls are created below.
		cam.gameObject.AddComponent<CameraDriver>().rig = rig.AddComponent<CameraRig>();
		foreach (string n in new[] { "Office", "LulaIntro", "LulaInterruption" })
		{
			var c = A<CameraControl>(n, V(0, -8, 3), rig);
			c.lookAt = conway.transform;
			c.fieldOfView = 60;
			// All three controls share one spot and look at Conway; only Office starts with full
			// weight.
			c.weight = n == "Office" ? 1 : 0;
		}
		intro = A<BureauIntro>("BureauIntro");
		(intro.cameraActor = A<CameraActor>("Actor", default, rig)).followerCollider = conway.collider;
		intro.lulaIntro = A<BoxCollider>("LulaIntro", V(3, 4)).gameObject;
		intro.lulaDeskWorker = O("BureauDeskWorkerLula");
		(intro.rick = O("Rick", default, intro.gameObject)).SetActive(false);
		(intro.carrington = O("Carrington", default, intro.gameObject)).SetActive(false);
		intro.introConversationFile = Talk("Welcome.");
		intro.dialogPosition = new Vector2(0.5f, 0.3f);
		// Intro wakes the scene itself and turns off the scene fade-in after waking.
		Levels.Wake();
		SceneChangeManager.main.fadeIn = false;
		// Two looping clips at volume 0.8, tagged office and outside; their sources are kept so
		// the test can sum their volumes.
		tagged = new[] { "office", "outside" }.Select(t => { var p = AudioManager.PlayClip(CreateAudioClip(t), true, 0.8f); p.tags.Add(t); return p.source; }).ToArray();
	}

	[Fact]
	public void LulasIntroPlaysOnceThenTheBureauReloads()
	{
		FrameTime = 0.05f;
		Levels.RegisterAll();
		// When the Bureau level loads again, it is rebuilt with Scene and Intro on the kept game
		// state.
		RegisterLevel("Bureau", () => { Scene(); Intro(); });
		Base();
		Listen("disable-save");
		Intro();
		Step(2);
		var mouse = InputManager.main.CurrentMouseState;
		bool Cursors(MouseCursorState s) => mouse.CursorState == s && PauseMenu.main.defaultCursorState == s;
		// Alpha of the single texture drawn, the black overlay; 1 means fully black.
		float Black() => Drawn.Single(d => d.kind == "texture").color.a;
		float Volume() => tagged.Sum(s => R(s.volume));
		// At the start Lula's clerk is hidden, the screen is black, the sounds are silent, the
		// cursor is hidden and save is already disabled. The LulaIntro control has full weight,
		// the camera actor follows the intro collider, the listener sits on it, and Rick shows
		// without Carrington.
		True(!intro.lulaDeskWorker.activeSelf && Cursor.main.screenSpace && !Marker.main.unlocked && Black() == 1 && heard.Count == 1 && Volume() == 0 && Cursors(Hide));
		True(CameraRig.main.controls["LulaIntro"].weight == 1 && intro.cameraActor.followerCollider == intro.lulaIntro.collider && intro.rick.activeSelf && !intro.carrington.activeSelf);
		Equal(intro.lulaIntro.transform.position, AudioManager.instance.audioListener.transform.position);
		Run(4.5f);
		// After 4.5 s the black has cleared and the two rounded volumes sum to 0.4.
		True(Black() == 0 && Volume() == 0.4f);
		Run(0.6f);
		True(Cursors(GameCursor) && RunUntil(() => Shown().Contains("Welcome."), 3));
		// dialogPosition (0.5, 0.3) ends up as focal point x = 0.5, z = 0.3.
		Equal(V(0.5f, 0, 0.3f), DialogManager.instance.dialogDisplay.focalPoint);
		Fire("lula-intro-camera-out");
		Run(5);
		// The camera-out event blends the LulaInterruption control to about half weight within 5
		// s.
		Equal(0.5f, CameraRig.main.controls["LulaInterruption"].weight, 1);
		Fire("end-lula-intro");
		// Ending the intro hides the cursor and stores the seen flag. The SCENE 1|BUREAU title
		// follows, then the reload, after which the intro's collider and Rick are off and act two
		// has started.
		True(Cursors(Hide) && Var("bureau-saw-lula-intro") == "true");
		Run(3.9f);
		True(Black() == 0 && RunUntil(() => Shown() == "SCENE 1|BUREAU", 5));
		True(RunUntil(() => Application.loadedLevelName == "Bureau", 10));
		Step(2);
		True(!intro.lulaIntro.activeSelf && !intro.rick.activeSelf && Var("act-two-started") == "true");
	}

	[Fact]
	public void LulaCrossFadesHerDeskWork()
	{
		Base();
		var anim = A<Animation>("Lula");
		foreach (string c in new[] { "Idle", "Writing", "Rick", "Drawer", "Folder", "Sketchbook", "Stamp" }) AddAnimationState(anim, "BureauLula" + c, 9);
		var lula = anim.gameObject.AddComponent<BureauLula>();
		// Each part gets its own Animation with a 2 s clip, and the out parameter stores its
		// transform in Lula's field.
		AnimationState Part(string name, out Transform t) => AddAnimationState((t = O(name, default, anim.gameObject).transform).gameObject.AddComponent<Animation>(), "BureauLula" + name, 2);
		AnimationState note = Part("NoteDrawer", out lula.noteObject), folder = Part("FolderOpen", out lula.folderObject);
		Go();
		True(!note.enabled && note.time == 0);
		// Half faded in at half its time.
		void Fades(string clip, float time, System.Action act)
		{
			// Runs the action, checks the clip's weight at half the fade time to one decimal, then
			// waits out the rest with a 0.05 s margin.
			act();
			Run(time / 2);
			Equal(0.5f, anim["BureauLula" + clip].weight, 1);
			Run(time / 2 + 0.05f);
		}
		// Stamp alone does nothing; after the folder opens the stamp fades in and the folder clip
		// is turned off.
		Fire("lula-stamp");
		False(anim["BureauLulaStamp"].enabled);
		Fades("Folder", 0.5f, () => Fire("lula-open-folder"));
		Fades("Drawer", 0.5f, () => Fire("lula-put-away-letter"));
		Fades("Stamp", 0.5f, () => Fire("lula-open-folder", "lula-stamp"));
		False(anim["BureauLulaFolder"].enabled);
		Fades("Rick", 1, () => Fire("lula-look-at-rick"));
		Fades("Idle", 0.5f, lula.OnStartIdle);
		// The handlers called directly play the folder and note part clips and hide the note
		// object.
		lula.OnOpenFolder();
		lula.OnStartNote();
		lula.OnHideNote();
		True(folder.enabled && note.enabled && !lula.noteObject.gameObject.activeSelf);
	}

	[Fact]
	public void RickInterceptsThenSendsThePlayerAround()
	{
		Bureau();
		Listen("disable-save", "enable-save");
		BureauSittingWorker lula = rick.lulaWorker;
		Go();
		// Before the player arrives, the watch trigger and all four actors are suppressed while
		// Rick is active.
		True(rick.watchTrigger.suppress && four.All(a => a.suppress) && rick.rickWorker.gameObject.activeSelf);
		player.transform.position = V(0, 0);
		Step(2);
		// Entering Rick's trigger makes him watch the player, suppresses every actor and locks the
		// marker until the conversation ends.
		True(rick.rickWorker.isWatching && rick.rickWorker.watchTarget == player.transform && Actor.suppressAll && !Marker.main.unlocked);
		True(RunUntil(() => Shown().Contains("Hold on there."), 3));
		Equal(V(2, 0, 3.5f), DialogManager.instance.dialogDisplay.focalPoint);
		Fire("end-rick-interception-conversation");
		True(!Actor.suppressAll && Marker.main.unlocked && heard.Single() == "disable-save");
		// Afterwards only rebecca's actor is open. Each runaround event leaves open only the actor
		// it names; going in reverse tests every event from a state other than its own.
		Equal(four.Select(b => b != four[0]), four.Select(b => b.suppress));
		foreach (Actor a in four.Reverse())
		{
			Fire("bureau-runaround-" + a.name);
			Equal(four.Select(b => b != a), four.Select(b => b.suppress));
		}
		Fire("bureau-start-lula-conversation");
		Run(3.1f);
		// The Lula conversation turns her clerk to the look target; ending it suppresses the watch
		// trigger again, re-enables saving and stops her watching.
		True(lula.isWatching && lula.watchTarget == rick.conwayLookTarget);
		rick.watchTrigger.suppress = false;
		Fire("bureau-end-lula-conversation");
		Run(3.1f);
		True(rick.watchTrigger.suppress && heard.Last() == "enable-save" && !lula.isWatching);
	}

	[Fact]
	public void ClerksTurnToThePlayerWhileTheyVisit()
	{
		Base();
		var p = Walker("Conway", V(0, -10), true);
		var t = Trigger<BureauWorkerTrigger>("Office", V(0, 0));
		var sit = Clerk<BureauSittingWorker>("Sitting", V(-1, 1));
		var stand = Clerk<BureauStandingWorker>("Standing", V(1, 1));
		t.workers = new BureauWorker[] { sit, stand };
		t.visitTime = 8;
		Go();
		var poi = new BureauWorker[] { sit, stand }.Select(w => w.GetComponent<CharacterPointOfInterest>()).ToArray();
		// Before any visit the sitting clerk watches its desk, both points of interest sit on the
		// desks and the sitting clip plays.
		True(sit.watchTarget == sit.defaultTarget && poi[0].poi == sit.defaultTarget && poi[1].poi == stand.defaultTarget && sit.animation["DeskWorkerWait"].enabled);
		void Visit(bool inside, float seconds) { p.transform.position = V(0, inside ? -1 : -10); Run(seconds); }
		// At 0.05 s into the visit nobody turns yet; by about 3 s both clerks watch the player's
		// focus.
		Visit(true, 0.05f);
		False(sit.isWatching || stand.isWatching);
		Run(3);
		True(sit.isWatching && stand.isWatching && sit.watchTarget == p.focus && stand.watchTarget == p.focus && poi.All(x => x.poi == p.focus));
		Run(4);
		// Four seconds later the sitting clerk's yaw is 45 degrees and the torso pitch is -24,
		// read as eulerAngles.x - 360.
		Equal(new[] { 45f, -24 }, new[] { sit.transform.eulerAngles.y, stand.torso.eulerAngles.x - 360 }.Select(f => System.MathF.Round(f)));
		// Turning back, the torso takes the short way.
		True(Enumerable.Range(0, 40).All(i => { Run(0.1f); float x = stand.torso.localEulerAngles.x; return x < 1 || x > 330; }));
		// With visitTime 8 the visit has ended by now: the sitting clerk's target is its desk
		// again, and the standing clerk's is null.
		True(!sit.isWatching && !stand.isWatching && sit.watchTarget == sit.defaultTarget && stand.watchTarget == null && poi[1].poi == stand.defaultTarget);
		// A suppressed trigger turns nobody; a manual clerk is left alone and keeps the first of two Watch calls; leaving ends a visit.
		Visit(false, 0.1f);
		t.suppress = true;
		Visit(true, 3.1f);
		False(sit.isWatching || stand.isWatching);
		Visit(false, 0.1f);
		t.suppress = false;
		sit.manual = true;
		// A manual clerk is given two Watch calls; the first target is kept. When the player
		// leaves, the manual clerk keeps watching while the standing one stops.
		sit.Watch(t.transform);
		sit.Watch(p.transform);
		Visit(true, 3.1f);
		True(sit.watchTarget == t.transform && stand.watchTarget == p.focus);
		Visit(false, 3.1f);
		True(sit.isWatching && !stand.isWatching);
	}

	[Fact]
	public void TheReceptionistAnswersTheBellAndChecksOnTheClerks()
	{
		FrameTime = 0.05f;
		Bureau();
		Actor desk = rec.receptionistActor, bell = rec.bellActor;
		var poi = rec.GetComponent<CharacterPointOfInterest>();
		bool At(Transform t) => D(rec, t) < 0.6f;
		Listen("receptionist-enter", "tv-on", "disable-cursor", "disable-save");
		Go();
		True(desk.suppress && !bell.suppress);
		// Two rings within one frame give one answer. The bell actor is suppressed at once, the
		// sound starts between 0.4 and 0.6 s, and receptionist-enter follows, heard once.
		Fire("reception-ring-bell", "reception-ring-bell");
		Run(0.4f);
		True(bell.suppress && !rec.bellSound.isPlaying);
		Run(0.2f);
		True(rec.bellSound.isPlaying && heard.Count == 0);
		Run(5);
		True(heard.Single() == "receptionist-enter" && poi.poi == player.focus && desk.suppress);
		// The desk actor opens only once the receptionist stands within 0.6 of the desk endpoint.
		True(RunUntil(() => !desk.suppress, 15) && At(rec.enterEndpoint));
		bell.suppress = false;
		Fire("receptionist-goes-to-check-on-clerks");
		// Checking on the clerks suppresses the desk, the bell and both grotesques. After 2.1 s
		// the grotesques reopen and the TV turns on; later she is back at the exit endpoint and
		// the desk opens again.
		True(desk.suppress && bell.suppress && rec.grotesques.All(g => g.suppress));
		Run(2.1f);
		True(!rec.grotesques.Any(g => g.suppress) && heard.Last() == "tv-on");
		Run(27.8f);
		True(At(rec.exitEndpoint) && RunUntil(() => !desk.suppress, 15));
		Fire("receptionist-exit");
		True(desk.suppress && poi.poi == null && RunUntil(() => At(rec.exitEndpoint), 15));
		// The after-collapse ending does nothing until bureau-checked-out is set. Then every actor
		// is suppressed, cursor and save are disabled in that order, and the Overworld loads after
		// about 3 s.
		Fire("end-receptionist-after-collapse-conversation");
		state.SetGameVar("bureau-checked-out", "true");
		Equal("tv-on", heard.Last());
		Fire("end-receptionist-after-collapse-conversation");
		True(Actor.suppressAll && heard.TakeLast(2).SequenceEqual(new[] { "disable-cursor", "disable-save" }));
		Run(2.9f);
		NotEqual("Overworld", Var("current-scene-name"));
		True(RunUntil(() => Application.loadedLevelName == "Overworld", 3));
	}

	[Fact]
	public void MeetingSlidesShowInTheDark()
	{
		Base();
		var lighting = A<BureauLighting>("Lighting");
		var m = A<BureauMeeting>("Meeting");
		Transform[] Part(string name) => new[] { A<MeshRenderer>(name, default, m.gameObject).transform };
		m.slides = Enumerable.Range(0, 10).Select(i => new BureauMeetingSlide { albedo = Part("Slide" + i), alpha = Part("Text" + i) }).ToArray();
		m.slideActor = A<Actor>("SlideActor");
		m.workerTrigger = Trigger<BureauWorkerTrigger>("Seats", V(0, 30));
		m.poi = O("Poi").transform;
		m.screenPoi = O("Screen", V(0, 5)).transform;
		m.callPoi = O("Call", V(5, 0)).transform;
		Go();
		// Index of the one slide whose two parts are both active; Single throws when none or
		// several are.
		int Showing() => Enumerable.Range(0, 10).Single(i => m.slides[i].albedo[0].gameObject.activeSelf && m.slides[i].alpha[0].gameObject.activeSelf);
		Transform Slide() => m.slides[Showing()].alpha[0];
		Run(9);
		// At first the first slide shows, the slide actor is suppressed and the point of interest
		// sits on the call spot.
		True(Showing() == 0 && m.slideActor.suppress && m.poi.position == m.callPoi.position);
		// At blend 0.85 the actor opens, the point of interest moves to the screen and the slide's
		// albedo reads 0.5.
		lighting.blend = 0.85f;
		Step();
		True(!m.slideActor.suppress && m.poi.position == m.screenPoi.position && R(m.slides[0].albedo[0].renderer.material.GetFloat("_Albedo")) == 0.5f);
		// Within 8.1 s a change starts. The old slide first moves forward, then the next one comes
		// in from behind and settles at z = 0 with alpha 0.5.
		True(RunUntil(() => m.switchingSlide, 8.1f));
		Step(3);
		True(Slide().localPosition.z > 0.04f && Showing() == 0);
		Run(0.1f);
		True(Slide().localPosition.z < 0 && Showing() != 0);
		Run(0.2f);
		True(Slide().localPosition.z == 0 && R(Slide().renderer.material.GetFloat("_Alpha")) == 0.5f);
		// Slide events are one-based: slide-3 shows index 2, and slide-16 stops at the last slide,
		// index 9.
		Fire("slide-3");
		Run(0.3f);
		Equal(2, Showing());
		Fire("slide-16");
		Run(0.3f);
		Equal(9, Showing());
		Fire("finish-slide");
		Run(9);
		// After finishing, the last slide stays up, the actor is suppressed and the seat trigger
		// opens with an infinite visit time; resuming advances the slides within 8.5 s.
		True(Showing() == 9 && m.slideActor.suppress && !m.workerTrigger.suppress && float.IsPositiveInfinity(m.workerTrigger.visitTime));
		Fire("meeting-resume");
		True(RunUntil(() => Showing() != 9, 8.5f) && !m.slideActor.suppress);
	}

	[Fact]
	public void ShannonSearchesTheRecordsAndComesBack()
	{
		Bureau();
		var r = A<BureauSearchingThroughRecords>("Records");
		r.conwayManager = player;
		r.shannonManager = shannon;
		r.shannonCompanion = shannon.GetComponent<CharacterCompanion>();
		r.lookingThroughBoxesPosition = O("Boxes", V(8, -10)).transform;
		Go();
		Fire("shannon-walk-to-boxes");
		// Walking to the boxes turns off the companion, sets the boxes as Shannon's target and
		// clears the follower target. After 1 s she is past x = 2, having started at x = 1.
		True(!r.shannonCompanion.enabled && shannon.isMoving && shannon.target == r.lookingThroughBoxesPosition && shannon.follower.target == null);
		Run(1);
		True(shannon.transform.position.x > 2);
		Fire("shannon-return-to-logbook");
		// Returning turns the companion back on, stops Shannon and makes her follower track
		// Conway's agent.
		True(r.shannonCompanion.enabled && !shannon.isMoving && shannon.follower.target == player.agent);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheBureauIsSetByTheGameState(bool later)
	{
		// The later variables stand for a return visit after meeting Carrington and the collapse.
		Bureau(later ? new[] { "bureau-visited-and-left", "met-carrington", "storage-conway-collapsed", "bureau-intercepted-by-rick" } : new string[0]);
		Go();
		player.transform.position = V(0, 0);
		Step(2);
		// All eight flags match `later`. On a return the cat and Carrington show, Lula's clerk and
		// Rick are hidden, the receptionist waits at the desk with the bell closed, and entering
		// Rick's trigger suppresses nothing.
		Equal(Enumerable.Repeat(later, 8), new[] { cat.gameObject.activeSelf, carrington.gameObject.activeSelf, !rick.lulaWorker.gameObject.activeSelf, !rec.receptionistActor.suppress, rec.bellActor.suppress, !rick.rickWorker.gameObject.activeSelf, D(rec, rec.enterEndpoint) < 0.01f, !Actor.suppressAll });
		// Lula's actor stays suppressed in both cases.
		True(rick.lulaActor.suppress);
	}

	[Fact]
	public void ConsoleShortcutsDriveTheBureau()
	{
		Bureau("bureau-elevator-active");
		var lighting = A<BureauLighting>("Lighting");
		var cab = O("BureauElevatorCab");
		// Deposit positions sit at x = i % 2, z = i / 2 in the cab; floor i's door is at height
		// 4i.
		for (int i = 0; i < 6; i++) O("DepositPosition" + (i + 1), V(i % 2, i / 2), cab);
		var bureau = O("Bureau");
		cab.AddComponent<BureauElevator>().floors = Enumerable.Range(0, 6).Select(i => new BureauElevatorFloor { door = O("ElevatorDoor" + (i + 1), V(0, 3, 4 * i), bureau).transform }).ToArray();
		var rig = O("CameraRig");
		var actor = A<CameraActor>("Actor", default, rig);
		actor.followerCollider = actor.targetCollider = player.collider;
		var lift = A<BureauElevatorInteraction>("BureauElevatorInteraction", V(0, 2));
		lift.callActor = A<Actor>("Call");
		foreach (string a in new[] { "CallUp", "CallDown" }) lift.callActor.gameObject.AddComponent<EventAction>().action = a;
		lift.rideActor = A<Actor>("Ride");
		lift.cameraTransform = rig.transform;
		var lula = rick.lulaWorker;
		A<DeveloperConsole>("_Console").gameObject.AddComponent<BureauConsoleShortcuts>();
		string[] events = { "hello", "receptionist-enter", "receptionist-exit", "musician-enter", "musician-exit", "organ-chord-change" };
		Listen(events.Append("activate-elevator").Append("elevator-reset").ToArray());
		EventManager.AddEventListener("tv-on", () => heard.Add("tv-on " + Var("two:bureau-intro-talked-to-receptionist")));
		Go();
		// Each shortcut fires its event in order. ActivateTV has already marked the receptionist
		// as talked to when tv-on runs, which the listener records as "tv-on true".
		Type("~TriggerEvent hello\nEnterReceptionist\nExitReceptionist\nEnterMusician\nExitMusician\nOrganChordChange\nActivateTV\nToggleLights\nLulaWatch\n");
		Step();
		Equal(events.Append("tv-on true"), heard);
		Run(1);
		// ToggleLights fades the blend to 0.5 after 1 s and to 1 after 4 s. LulaWatch makes her
		// clerk manual and turns it toward the player's focus.
		True(lula.manual && R(lighting.blend) == 0.5f);
		Run(3);
		True(lighting.blend == 1 && lula.isWatching && lula.watchTarget == player.focus);
		Type("ToggleLights\nLulaUnwatch\nJumpToFloor 9\n");
		Step();
		// JumpToFloor 9 goes to floor index 5 at height 20. Conway and Shannon land on the first
		// two deposit spots, (0, 0) and (1, 0), while the elevator interaction, rig and camera
		// actor keep their x and z.
		Equal(new[] { V(0, 0, 20), V(1, 0, 20), V(0, 2, 20), V(0, 0, 20), V(0, 0, 20) }, new Component[] { player, shannon, lift, rig.transform, actor }.Select(c => c.transform.position));
		// The jump clears the CallUp condition to "nil" and fires activate-elevator; LulaUnwatch
		// ends manual mode.
		True(!lula.manual && lift.targetFloor == 5 && lift.callActor.Find("CallUp").condition == "nil" && heard.Last() == "activate-elevator");
		Run(3.1f);
		True(lighting.blend == 0 && !lula.isWatching);
		// ResetElevator fires elevator-reset. JumpToFloor -2 goes to floor 0, putting Conway back
		// at height 0.
		Type("ResetElevator\nJumpToFloor -2\n");
		Step();
		True(heard.TakeLast(2).SequenceEqual(new[] { "elevator-reset", "activate-elevator" }) && lift.targetFloor == 0 && player.transform.position.y == 0);
	}
}
