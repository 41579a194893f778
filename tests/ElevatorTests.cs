/*
 * Drives the bureau elevator scene through a simulated host: two characters, a six-floor shaft
 * four units a floor, call and ride actors, a floor-selection dialog and the emergency icon.
 * Bureau() builds it all and records elevator events in `heard`, Board() calls the cab, rides it
 * and picks floor three, and the tests then run game time and check positions, actor states and
 * the order of events. Static usings let Host and Assert members be called bare (Step, Run, True,
 * Equal). Separate tests check marker dragging and the bureau's sound mix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using static Xunit.Assert;

public class ElevatorTests : GameTest
{
	/// <summary>
	/// Names of the elevator events and "inside", in the order they fire.
	/// </summary>
	readonly List<string> heard = new List<string>();
	GameStateManager state;
	Camera cam;
	Cursor cursor;
	BureauElevator cab;
	BureauElevatorInteraction lift;
	BureauElevatorFix fix;
	CharacterManager conway, shannon;
	Marker marker;
	Actor call, ride;
	/// <summary>
	/// Nav targets, one per floor at y = 4·i; only floors 0 and 3 are given to the cab.
	/// </summary>
	Transform[] nav;

	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

	/// <summary>
	/// A child keeps its world position, because the position is set after parenting.
	/// </summary>
	static GameObject Obj(string name, Vector3 at = default, GameObject parent = null)
	{
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	// Game state, a camera looking along z, input, the cursor, and the marker that the follower obeys.
	void Base(NavMeshAgent follower)
	{
		// The follower must exist before this is called, which is why Bureau creates Conway first.
		state = GameState();
		(cam = Levels.MainCamera()).transform.position = V(0, 2, -10);
		Levels.Root("_InputManager").AddComponent<InputManager>();
		cursor = Levels.Root("Cursor").AddComponent<Cursor>();
		var m = Obj("Marker");
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		m.layer = 2;
		m.AddComponent<SphereCollider>().isTrigger = true;
		var a = m.AddComponent<Animation>();
		foreach (string n in new[] { "Marker", "MarkerHit" }) AddAnimationState(a, n, 1);
		Obj("Ring", default, m).AddComponent<MeshRenderer>();
		Obj("StakeHalo", default, m);
		(marker = m.AddComponent<Marker>()).follower = follower;
	}

	static CharacterManager Char(string name, Vector3 at)
	{
		var go = Obj(name, at);
		go.AddComponent<NavMeshAgent>();
		var a = go.AddComponent<Animation>();
		// Animation states are named after the character, as in "ConwayWalk".
		foreach (string c in new[] { "Idle", "Walk", "Run" }) AddAnimationState(a, name + c, 1);
		go.AddComponent<CharacterPlatformMovement>();
		go.AddComponent<CharacterPointOfInterest>().head = Obj("Head", at + Vector3.up, go).transform;
		go.AddComponent<CharacterFollower>();
		return go.AddComponent<CharacterManager>();
	}

	/// <summary>
	/// Each entry is "action:event"; for example, "CallUp:elevator-call-up" makes the action CallUp
	/// that fires elevator-call-up.
	/// </summary>
	static Actor Act(string name, params string[] actions)
	{
		var actor = Obj(name).AddComponent<Actor>();
		foreach (string a in actions)
		{
			var e = actor.gameObject.AddComponent<EventAction>();
			e.action = a.Split(':')[0];
			e.eventName = a.Split(':')[1];
			e.movePlayer = false;
		}
		return actor;
	}

	// The shaft (4 units a floor), the cab, Conway and Shannon, the interaction, its actors and floor dialog, and the fix.
	void Bureau(float shannonAt = 0, bool active = true)
	{
		conway = Char("Conway", V(0, 0, 4));
		Base(conway.GetComponent<NavMeshAgent>());
		(shannon = Char("Shannon", V(1, shannonAt, 4))).gameObject.AddComponent<CharacterCompanion>().target = conway;
		shannon.GetComponent<CharacterFollower>().maxRange = 5;
		Dialogs();
		var bureau = Obj("Bureau");
		nav = Enumerable.Range(0, 6).Select(i => Obj("Nav" + i, V(0, 4 * i, 6)).transform).ToArray();
		var c = Obj("BureauElevatorCab");
		// Six deposit spots in a 2×3 grid: x is -0.5 or 0.5 and z is -0.5, 0 or 0.5; index 3 is at
		// (0.5, 0, 0).
		for (int i = 0; i < 6; i++) Obj("DepositPosition" + (i + 1), V(i % 2 - 0.5f, 0, i / 2 * 0.5f - 0.5f), c);
		cab = c.AddComponent<BureauElevator>();
		// Floors 0 and 3 get nav targets because i % 3 == 0 holds only for them.
		cab.floors = Enumerable.Range(0, 6).Select(i => new BureauElevatorFloor { door = Obj("ElevatorDoor" + (i + 1), V(0, 4 * i, 3), bureau).transform, navTarget = i % 3 == 0 ? nav[i] : null }).ToArray();
		cab.boardingTimeout = 3;
		lift = Obj("BureauElevatorInteraction", V(0, 0, 2)).AddComponent<BureauElevatorInteraction>();
		lift.callActor = call = Act("Call", "CallUp:elevator-call-up", "CallDown:elevator-call-down");
		lift.rideActor = ride = Act("Ride", "Board:elevator-board");
		// Each floor option ends the talk and fires elevator-select-<name>, and the root's
		// endingEvent then commits the choice.
		string floors = string.Concat(new[] { "ground", "one", "two", "three", "four", "five" }.Select(n => $"<option goto='end' event='elevator-select-{n}'>Floor {n}</option>"));
		lift.selectionDialog = CreateTextAsset("Floors", $"<talk endingEvent='elevator-select-commit'><scene name='intro'><line>Which floor?</line>{floors}</scene></talk>");
		lift.selectionDialogPosition = Obj("DialogAt", V(0, 2, 0)).transform;
		lift.cameraTransform = Obj("CameraRig").transform;
		lift.workaroundDepositTransform = Obj("Lobby", V(-2, 0, 4)).transform;
		fix = Obj("Fix").AddComponent<BureauElevatorFix>();
		fix.interaction = lift;
		(fix.icon = Obj("EmergencyIcon", V(4, 2, 0))).AddComponent<BoxCollider>();
		fix.icon.AddComponent<BureauEmergencyIcon>();
		fix.icon.AddComponent<BureauEmergencyIconLines>();
		fix.timeLimit = 30;
		cam.gameObject.AddComponent<PrimitiveManager>();
		// Without this variable the interaction stays inactive until "activate-elevator" fires.
		if (active) state.SetGameVar("bureau-elevator-active", "true");
		foreach (string n in new[] { "open", "close", "lock", "select", "arrive", "arrive-3", "reset" }) EventManager.AddEventListener("elevator-" + n, () => heard.Add(n));
		EventManager.AddEventListener("go-inside", () => heard.Add("inside"));
		Go();
	}

	static void Go()
	{
		Levels.Wake();
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Step(2);
	}

	// Moves the mouse so that the cursor comes onto that point.
	void Point(Vector3 world)
	{
		// The cursor's screenPosition is in fractions of the screen, so it is scaled to pixels to
		// compare with WorldToScreenPoint.
		Vector3 d = cam.WorldToScreenPoint(world) - Vector3.Scale(cursor.screenPosition, V(Screen.width, Screen.height, 0));
		MoveMouse(Input.mousePosition.x + d.x, Input.mousePosition.y + d.y);
		Step(2);
	}

	static void Click()
	{
		MouseDown();
		Step(2);
		MouseUp();
		Step();
	}

	void Choose(string text)
	{
		True(RunUntil(() => Shown().Contains(text), 20), Shown());
		var b = Object.FindObjectsOfType(typeof(TextRendererButton)).Cast<TextRendererButton>().First(x => x.layers.Any(l => l.guiText.text.Contains(text)));
		True(RunUntil(() => b.clickAction != null, 5));
		Step(3);
		Point(b.transform.Find("Trigger").position);
		Click();
	}

	static void Fire(params string[] events) { foreach (string e in events) EventManager.TriggerEvent(e); }

	/// <summary>
	/// RunUntil with a default of 20 seconds of game time.
	/// </summary>
	static bool Until(System.Func<bool> condition, float seconds = 20) => RunUntil(condition, seconds);

	// The party calls the cab, boards it and picks floor three.
	void Board()
	{
		call.Trigger("CallUp");
		// The ride actor is offered only once the cab is there.
		True(Until(() => !ride.suppress));
		ride.Trigger("Board");
		True(Until(() => heard.Contains("select")));
		Choose("Floor three");
	}

	/// <summary>
	/// Rides from the ground to floor three and checks suppression, the passengers' positions, the
	/// moving camera and cab, the nav switch, the marker lock and the full order of events.
	/// </summary>
	[Fact]
	public void RideToTheThirdFloor()
	{
		FrameTime = 0.05f;
		Bureau();
		True(ride.suppress && !call.suppress && nav[0].gameObject.activeSelf && !nav[3].gameObject.activeSelf);
		// On the ground floor CallDown's condition is "nil"; on floor three both calls are
		// unconditioned.
		Equal(new[] { "", "nil" }, new[] { "CallUp", "CallDown" }.Select(a => call.Find(a).condition));
		Board();
		True(ride.suppress && !marker.unlocked && !shannon.GetComponent<CharacterCompanion>().enabled);
		// Shannon stands on the cab's second deposit spot while riding.
		Equal(cab.depositPositions[1].position, shannon.transform.position);
		// The end button takes a click anywhere.
		True(Until(() => Shown().Contains(DialogManager.DEFAULT_END_BUTTON_TEXT)));
		Run(0.5f);
		Click();
		Run(3);
		// Three seconds in, the cab is between floors 1 and 3, and the camera rig and Conway move
		// with it.
		True(cab.elevation > 4 && cab.elevation < 12 && lift.cameraTransform.position.y == cab.elevation && conway.transform.position.y == cab.elevation);
		True(Until(() => heard.Contains("arrive")));
		// Floor three is at y = 12, and its door at z = 3.
		True(Vector3.Distance(conway.transform.position, V(0, 12, 3)) < 0.5f && Vector3.Distance(shannon.transform.position, V(0, 12, 3)) < 0.5f);
		True(shannon.GetComponent<CharacterCompanion>().enabled && lift.transform.position.y == 12 && nav[3].gameObject.activeSelf && !nav[0].gameObject.activeSelf);
		Equal(new[] { "", "" }, new[] { "CallUp", "CallDown" }.Select(a => call.Find(a).condition));
		False(marker.unlocked);
		// The marker unlocks a second after arrival, and the call actor is suppressed only briefly
		// after that.
		Run(1.1f);
		True(marker.unlocked && call.suppress);
		Run(2);
		False(call.suppress || fix.icon.activeSelf);
		Equal(new[] { "open", "close", "lock", "select", "inside", "open", "arrive", "arrive-3", "close" }, heard);
	}

	/// <summary>
	/// Lets a boarded ride run past its 30-second limit, hovers and clicks the emergency icon, and
	/// checks that the party lands on the target floor.
	/// </summary>
	[Fact]
	public void AStuckRideIsFixedFromTheEmergencyIcon()
	{
		FrameTime = 0.05f;
		Bureau();
		Board();
		// The icon stays hidden at 20 s and shows by 32 s; the 30-second timeLimit falls between
		// the two checks.
		Run(20);
		False(fix.icon.activeSelf);
		Run(12);
		var icon = fix.icon.renderer.material;
		True(fix.icon.activeSelf);
		Point(fix.icon.transform.position);
		// Hovering puts the cursor in screen space and gives the icon the hover colour; moving off
		// restores white.
		True(cursor.screenSpace && icon.GetColor("_Color") == new Color(0, 1, 0.53f, 1));
		Point(V(-4, 2, 0));
		True(!cursor.screenSpace && icon.GetColor("_Color") == Color.white);
		Point(fix.icon.transform.position);
		Click();
		Step(2);
		False(fix.icon.activeSelf || cursor.screenSpace);
		Equal(0, cab.elevation);
		// Clicking puts the cab back at elevation 0 but leaves the party, the interaction and the
		// camera on floor three, at y = 12.
		Equal(new[] { 12f, 12, 12, 12 }, new[] { conway.transform, shannon.transform, lift.transform, lift.cameraTransform }.Select(t => t.position.y));
		Equal(cab.depositPositions[1].position.x, shannon.transform.position.x);
		True(marker.unlocked && shannon.GetComponent<CharacterCompanion>().enabled && lift.targetFloor == 3 && nav[3].gameObject.activeSelf);
		Equal("reset", heard.Last());
	}

	/// <summary>
	/// Shannon starts a floor up with the elevator off; after activation the cab comes, brings her
	/// to the lobby and, when nobody boards, closes and can be called again without a floor choice.
	/// </summary>
	[Fact]
	public void TheCabDropsAPartyThatNeverBoardsAndFetchesAStray()
	{
		Bureau(4, false);
		False(lift.gameObject.activeSelf);
		Fire("activate-elevator");
		True(lift.gameObject.activeSelf);
		call.Trigger("CallUp");
		True(Until(() => heard.Contains("open")));
		// Shannon, a floor up, is brought to the cab's floor and walked to the lobby.
		Equal(0, shannon.transform.position.y);
		Contains("BureauElevatorInteraction.Workaround Shannon", Log);
		// The Lobby transform at (-2, 0, 4) is where she is walked to.
		True(Until(() => lift.passengersDeposited == 1, 5) && Vector3.Distance(shannon.transform.position, V(-2, 0, 4)) < 0.5f);
		Step(2);
		True(lift.elevatorWaiting && !ride.suppress && call.suppress);
		True(Until(() => heard.Contains("close"), 4));
		Run(0.6f);
		// Once the cab closes, the queue is empty, riding is off and calling is on again.
		True(!lift.passengersQueued && ride.suppress && !call.suppress);
		// Called again the cab comes, and nobody rides it away.
		Fire("elevator-call-up");
		True(Until(() => heard.Count(h => h == "close") == 2, 5));
		DoesNotContain("select", heard);
	}

	/// <summary>
	/// Checks that a dragged marker keeps the player's height when the player carries the "Player"
	/// tag, and uses the hit point's height otherwise.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DraggingWalksAtThePlayersHeight(bool tagged)
	{
		var player = Obj("Conway", V(0, 3, 0));
		if (tagged) player.tag = "Player";
		Base(player.AddComponent<NavMeshAgent>());
		cam.transform.position = V(0, 8, -8);
		cam.transform.LookAt(Vector3.zero);
		var floor = Obj("Floor");
		floor.AddComponent<BoxCollider>().size = V(40, 0, 40);
		floor.AddComponent<BureauMarkerTrigger>();
		Go();
		Point(V(2, 0, 2));
		MouseDown();
		Step();
		Point(V(-2, 0, 4));
		// The player stands at y = 3, and the floor is hit at y = 0.
		True(Vector3.Distance(V(-2, tagged ? 3 : 0, 4), marker.follower.destination) < 0.01f);
	}

	/// <summary>
	/// Checks that the bureau events fade the building's tagged ambience, ring the bells at fixed
	/// volumes, bring the elevator music up during a ride and down on arrival, and that a
	/// performing musician silences them.
	/// </summary>
	[Fact]
	public void BureauSoundsFollowTheElevatorAndTheBuilding()
	{
		GameState();
		Levels.MainCamera();
		Levels.Root("_AudioManager").AddComponent<AudioManager>();
		var mus = Obj("Musician");
		var anim = mus.AddComponent<Animation>();
		foreach (string n in new[] { "Grilling", "EatMorsel", "BureauMusicianPlayingChords", "BureauMusicianPlayingHold", "Turning" }) AddAnimationState(anim, n, 2);
		var musician = mus.AddComponent<BureauMusician>();
		musician.chest = mus.transform;
		var s = Obj("Sounds").AddComponent<BureauSounds>();
		AudioClip music = s.elevatorMusic = CreateAudioClip("Music", 60), bell = s.elevatorCallBell = CreateAudioClip("Call"), arrive = s.elevatorArriveBell = CreateAudioClip("Arrive");
		Levels.Wake();
		Step(2);
		// Finds the last manager source playing the given clip.
		AudioSource Src(AudioClip c) => AudioManager.instance.GetComponents<AudioSource>().Last(a => a.clip == c);
		// Plays a looping clip tagged with its own name, so that the building events can find it
		// by tag.
		AudioSource Tagged(string tag, float volume) { var p = AudioManager.PlayClip(CreateAudioClip(tag), true, volume); p.tags.Add(tag); return p.source; }
		AudioSource m = Src(music), outside = Tagged("outside", 0.8f), inside = Tagged("inside", 0.6f), tv = Tagged("tv-drone", 0.5f);
		True(m.isPlaying && m.loop && m.volume == 0);
		Fire("go-inside");
		Run(5.1f);
		Equal(new[] { 0, 0.6f }, new[] { outside.volume, inside.volume });
		Fire("go-outside");
		Run(5.1f);
		Equal(new[] { 0.8f, 0 }, new[] { outside.volume, inside.volume });
		Fire("before-start-pipe-organ");
		Run(5.1f);
		// Before the organ, the inside sound drops to 0.3 and the TV drone to 0.
		Equal(new[] { 0.3f, 0 }, new[] { inside.volume, tv.volume });
		Fire("elevator-call-up", "elevator-open");
		True(Src(bell).volume == 0.125f && Src(arrive).volume == 0.25f && Src(bell).isPlaying);
		Fire("elevator-board");
		Run(1.5f);
		// The music rises to 0.15 over about three seconds of riding; 0.075 is the halfway check.
		Equal(0.075f, m.volume, 0.01f);
		Run(1.6f);
		Equal(0.15f, m.volume);
		Fire("elevator-arrive");
		Run(3.1f);
		Equal(0, m.volume);
		musician.isPerforming = true;
		Run(1);
		Fire("elevator-call-down", "elevator-open", "elevator-board");
		Run(1);
		// While the musician performs, bells and music stay silent.
		True(!Src(bell).isPlaying && !Src(arrive).isPlaying && m.volume == 0);
	}
}
