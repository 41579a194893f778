/*
 * Checks the bird overworld and its neighbouring scenes by building each scene from bare objects.
 * Obj and Add create roots or children, each test wires component fields by hand, and Go or
 * Levels.Wake starts them while Host frames move time, the mouse and clicks. Scene must run first:
 * it creates the game state, a camera looking straight down from 40 units, the input manager and
 * the cursor. Flight adds the bird, its target, the marker and a ground trigger. Mouse and Click
 * turn ground points into screen pixels through that camera, so steering asserts are written in
 * world x and z.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyingOverworldTests : GameTest
{
	/// <summary>
	/// state and cam come from Scene, and bird, marker and trigger only from Flight, so tests that
	/// call Scene alone leave the last three unset.
	/// </summary>
	GameStateManager state;
	Camera cam;
	JulianOverworldBird bird;
	JulianOverworldMarker marker;
	JulianOverworldTrigger trigger;

	/// <summary>
	/// Points on the ground plane y = 0, which the camera from Scene looks straight down on.
	/// </summary>
	static Vector3 V(float x, float z) => new Vector3(x, 0, z);

	static GameObject Obj(string name, Vector3 at = default, GameObject parent = null)
	{
		// A root object goes through Levels.Root, while a child is a plain GameObject parented
		// under parent. The position is set after parenting, so at is a world position either way.
		GameObject go = parent ? new GameObject(name) : Levels.Root(name);
		go.transform.parent = parent?.transform;
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// The component sits on a new object at the origin, or on a child of parent.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, default, parent).AddComponent<T>();

	void Scene()
	{
		state = GameState();
		cam = Levels.MainCamera();
		// Forty units up and pitched 90 degrees down, the camera sees the ground with +x to the
		// right and +z up the screen. Mouse relies on this to turn ground points into pixels.
		cam.transform.position = new Vector3(0, 40, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Add<InputManager>("_InputManager");
		Add<Cursor>("Cursor");
	}

	void Go()
	{
		// The game cursor state is set after waking, and the two frames let the woken components
		// run before any assert.
		Levels.Wake();
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Host.Step(2);
	}

	// The bird at (-10, -10) facing north, its target, the marker and the ground.
	void Flight(bool force = false)
	{
		Scene();
		Transform target = Obj("Target").transform;
		bird = Add<JulianOverworldBird>("Julian");
		bird.transform.position = V(-10, -10);
		bird.target = target;
		(bird.groundSpeed, bird.angularSpeed, bird.elevationSpeed, bird.orbitRadius, bird.smoothTime, bird.rollMultiplier) = (6, 120, 2, 2, 0.3f, 1);
		// An orbit radius of 2 puts SteerTheBird's straying bound at 6 units. Elevation 3, the low
		// end of this range, is where the bird settles in that test.
		bird.elevationRange = new Vector2(3, 8);
		bird.wings = Add<MeshRenderer>("Wings", bird.gameObject).transform;
		marker = Add<JulianOverworldMarker>("Marker");
		(marker.julian, marker.scaleFactor) = (bird, 0.5f);
		marker.lines = Add<MeshRenderer>("Lines", marker.gameObject).transform;
		trigger = Add<JulianOverworldTrigger>("Ground");
		// A flat 200 by 200 box centred on the origin puts the trigger's collider under every
		// ground point the tests aim at.
		trigger.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 0, 200);
		(trigger.target, trigger.bird, trigger.marker, trigger.forceScreenSpace) = (target, bird, marker, force);
	}

	void Mouse(float x, float z)
	{
		// Viewport coordinates run 0..1, so scaling by the screen size gives the pixel position.
		// Two frames let the move take effect before the caller asserts.
		Vector3 v = cam.WorldToViewportPoint(V(x, z));
		Host.MoveMouse(v.x * Screen.width, v.y * Screen.height);
		Host.Step(2);
	}

	void Click(float x, float z)
	{
		Mouse(x, z);
		// Press and release each get their own frame, so a click arrives as a down frame followed
		// by an up frame.
		Host.MouseDown();
		Host.Step();
		Host.MouseUp();
		Host.Step();
	}

	/// <summary>
	/// The default tolerance is 0.05 units, and the message names both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) => Assert.True(Vector3.Distance(expected, actual) < within, expected + " is not " + actual);

	/// <summary>
	/// Drops the height, so distances are measured on the ground.
	/// </summary>
	static Vector3 Flat(Vector3 v) { v.y = 0; return v; }

	/// <summary>
	/// Looks across every AudioSource in the scene and returns the last one playing clip c, or null
	/// if there is none yet. This is why FlightSounds checks for null before isPlaying.
	/// </summary>
	static AudioSource Src(AudioClip c) => Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().LastOrDefault(a => a.clip == c);

	[Fact]
	public void PushTheAirplane()
	{
		Scene();
		HighwayAirplane plane = Add<HighwayAirplane>("Airplane");
		// Eight children named after the plane's transform fields are handed to Set by those
		// names. Index 0 is root, 2 is wheels, 3 and 4 are the two men, and 5 to 7 are the truck
		// parts.
		Transform[] t = "root pivot wheels man1 man2 truckBody truckGlow truckLines".Split(' ').Select(n => Obj(n, default, plane.gameObject).transform).ToArray();
		foreach (Transform x in t) Set(plane, x.name, x);
		AnimationState a1 = Host.AddAnimationState(t[3].gameObject.AddComponent<Animation>(), "HighwayAirplaneMan1Pushing", 2);
		AnimationState a2 = Host.AddAnimationState(t[4].gameObject.AddComponent<Animation>(), "HighwayAirplaneMan2Pushing", 3);
		plane.modulationFactor = 2;
		Levels.Wake();
		Host.Step();
		// One frame after waking, the plane has marked itself visited and man 2's push clip stands
		// at time 1.
		Assert.Equal("true", state.GetGameVar("overworld-visited-airplane").ToString());
		Assert.Equal(1, a2.time, 2);
		Host.Run(2);
		// Two seconds in, the plane's time is 0.75. Root z is startZ plus that time, and the
		// wheels turn 100 degrees per unit wrapped to 0..360, so 0.75 gives 75 degrees.
		Assert.Equal(0.75f, plane.time, 0.01f);
		Assert.Equal(plane.startZ + plane.time, t[0].localPosition.z, 4);
		Assert.Equal(Mathf.Repeat(plane.time * 100, 360), t[2].localEulerAngles.x, 1);
		// At 2.5 s the push is at its slowest: speed factor 0.25.
		Host.Run(0.5f);
		// Both push clips then run at half their normal speed.
		Assert.Equal(0.5f, a1.normalizedSpeed, 2);
		Assert.Equal(0.5f, a2.normalizedSpeed, 2);
		// The truck body, glow and lines share one z offset of at most 0.015 either way.
		float z = t[5].localPosition.z;
		Assert.True(Mathf.Abs(z) <= 0.015f && t[6].localPosition.z == z && t[7].localPosition.z == z);
	}

	[Fact]
	public void WhoIsOnTheHighway()
	{
		Scene();
		Levels.SceneManagers();
		// Builds a highway Conway with plain and limping children, both starting inactive, plus a
		// Shannon child. Which of them end up active depends on the game variables when the setup
		// is woken.
		GameObject Highway()
		{
			HighwayAirplaneConway c = Add<HighwayAirplaneConway>("Conway");
			(c.conway, c.conwayWithLimp) = (Obj("Plain", default, c.gameObject).transform, Obj("Limping", default, c.gameObject).transform);
			foreach (Transform x in new[] { c.conway, c.conwayWithLimp }) x.gameObject.SetActive(false);
			Add<HighwayAirplaneShannon>("Shannon", c.gameObject);
			return c.gameObject;
		}
		// Names of the objects active in the hierarchy, in GetComponentsInChildren order, e.g.
		// "Conway Plain".
		string Who(GameObject h) => string.Join(" ", h.GetComponentsInChildren<Transform>().Where(x => x.gameObject.activeInHierarchy).Select(x => x.name));
		GameObject plain = Highway();
		AudioClip loop = Host.CreateAudioClip("Highway");
		Add<HighwayAirplaneSounds>("Sounds").highwayBackgroundSound = loop;
		Go();
		state.SetGameVar("conway-limp", "true");
		state.SetGameVar("shannon-companion", "true");
		// The second setup is built after the variables are set and is woken by its own Go. The
		// first keeps what it chose when it woke, as the asserts read both afterwards.
		GameObject limping = Highway();
		Go();
		Assert.Equal("Conway Plain", Who(plain));
		Assert.Equal("Conway Limping Shannon", Who(limping));
		// The background loop plays, set to loop, at half volume.
		Assert.True(Src(loop).isPlaying && Src(loop).loop && Src(loop).volume == 0.5f);
	}

	[Fact]
	public void RecoverFromTheCrash()
	{
		Scene();
		Levels.SceneManagers();
		Levels.RegisterAll();
		Dialogs();
		Add<DialogOverlay>("Overlay");
		// The conversation's ending event is end-julian-crash-conversation, which the test fires
		// by hand once the line is shown.
		Add<JulianCrashRecovery>("Recovery").conversation = Host.CreateTextAsset("Crash", "<talk endingEvent='end-julian-crash-conversation'><scene name='intro' nextScene='end'><line>Ow.</line></scene></talk>");
		Levels.Wake();
		bool off = false;
		EventManager.AddEventListener("disable-cursor", () => off = true);
		// Waits up to 5 s for the line; on failure the message is whatever is shown.
		Assert.True(Host.RunUntil(() => Shown().Contains("Ow."), 5), Shown());
		DialogBox box = (DialogBox)Object.FindObjectOfType(typeof(DialogBox));
		// The dialog's triangle sits at (0.5, 0.5, 0), and no arrow is drawn.
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), box.triangle.transform.position);
		Assert.False(box.showArrow);
		// Ending the conversation disables the cursor at once and records JulianOverworld as the
		// current scene. That level must then load within 5 s.
		EventManager.TriggerEvent("end-julian-crash-conversation");
		Assert.True(off);
		Assert.Equal("JulianOverworld", state.GetGameVar("current-scene-name").ToString());
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "JulianOverworld", 5));
	}

	// Hold and drag, then a vignette's actor parks the target and locks the ground until it releases.
	[Fact]
	public void SteerTheBird()
	{
		Flight();
		GameObject v = Obj("Vignette", V(9, 9));
		Actor actor = v.AddComponent<Actor>();
		EventAction look = v.AddComponent<EventAction>();
		(look.action, look.movePlayer) = ("look", false);
		v.AddComponent<JulianOverworldVignette>();
		Go();
		Host.Run(0.2f);
		// Pressing over (2, 2) hides the marker and moves the target there in the same frame.
		Mouse(2, 2);
		Host.MouseDown();
		Host.Step();
		Assert.True(marker.hidden);
		Near(V(2, 2), bird.target.position);
		// While held, the marker's intensity is about half after 0.25 s. The cursor switches to
		// screen space only between 0.25 and 0.55 s into the hold.
		Host.Run(0.25f);
		Assert.Equal(0.5f, marker.intensity, 0.04f);
		Assert.False(Cursor.main.screenSpace);
		Host.Run(0.3f);
		Assert.True(Cursor.main.screenSpace);
		// Dragging carries the target along and counts as hitting it. Releasing restores the
		// cursor and shows the marker where the target was left.
		Mouse(6, 4);
		Near(V(6, 4), bird.target.position);
		Assert.True(bird.hitTarget);
		Host.MouseUp();
		Host.Step();
		Assert.False(Cursor.main.screenSpace || marker.hidden);
		Near(V(6, 4), marker.transform.position);
		Host.Run(10);
		float far = 0;
		// After the ten seconds already run, samples the bird's ground distance from the target 60
		// times, five frames apart, and keeps the largest.
		for (int i = 0; i < 60; i++, Host.Step(5)) far = Mathf.Max(far, Vector3.Distance(V(6, 4), Flat(bird.transform.position)));
		// The bound is 3 × orbitRadius = 6 units.
		Assert.True(far < 3 * bird.orbitRadius, "the bird strays " + far);
		// The bird has settled at the low end of elevationRange, the marker's lines are at full
		// albedo and its scale is back to one.
		Assert.Equal(3, bird.elevation);
		Assert.Equal(1, marker.lines.renderer.material.GetFloat("_Albedo"));
		Near(Vector3.one, marker.transform.localScale);

		Mouse(-4, 2);
		// The vignette's look action parks the target and the marker under the cursor at (-4, 2)
		// and clears hitTarget.
		actor.Trigger("look");
		Host.Step(2);
		Near(V(-4, 2), bird.target.position);
		Near(V(-4, 2), marker.transform.position);
		Assert.False(bird.hitTarget);
		// A click while the ground is suppressed leaves the target where it was. Once the trigger
		// releases, within 3 s, the same click moves it to (0, 8).
		Click(0, 8);
		Near(V(-4, 2), bird.target.position);
		Assert.True(Host.RunUntil(() => !trigger.suppress, 3));
		Click(0, 8);
		Near(V(0, 8), bird.target.position);
	}

	// Circling within a quarter of a wide orbit centres the bird, and then the chase ends.
	[Fact]
	public void AWideOrbitEndsTheChase()
	{
		Flight();
		(bird.orbitRadius, bird.transform.position, bird.target.position) = (8, V(0, 0), V(4, 0));
		Go();
		// HitTarget is called directly, not reached by flying. Four seconds of orbiting at radius
		// 8, around a target 4 units away, must clear it.
		bird.HitTarget();
		Host.Run(4);
		Assert.False(bird.hitTarget);
	}

	// Forced into screen space from the start.
	[Fact]
	public void FollowWithCameraAndCompass()
	{
		Flight(true);
		// The rig follows the bird through a pivot with a camera child and a separate compass,
		// with both multipliers at 5.
		JulianOverworldCamera rig = Add<JulianOverworldCamera>("Rig");
		rig.julian = bird;
		rig.pivot = Obj("Pivot", default, rig.gameObject).transform;
		rig.camera_ = Obj("Camera", default, rig.pivot.gameObject).transform;
		rig.compass = Add<JulianOverworldCompass>("Compass").transform;
		rig.pivotMultiplier = rig.rollMultiplier = 5;
		JulianOverworldAgent agent = Add<JulianOverworldAgent>("Agent");
		SphereCollider sphere = agent.gameObject.AddComponent<SphereCollider>();
		agent.julian = bird;
		Go();
		Click(6, 4);
		// Forced screen space is on right after the click, and the click counts as hitting the
		// target.
		Assert.True(Cursor.main.screenSpace && bird.hitTarget);
		Host.Run(8);
		// After 8 s the rig sits on the bird's ground position.
		Near(Flat(bird.transform.position), rig.transform.position, 0.001f);
		// DeltaAngle keeps the check from failing across the 0/360 seam, so 359 and 1 count as 2
		// degrees apart. The compass's z rotation must match the camera's yaw.
		Assert.Equal(0, Mathf.DeltaAngle(rig.camera_.eulerAngles.y, rig.compass.localEulerAngles.z), 1f);
		// The pivot yaws only slightly, between 0 and 10 degrees.
		Assert.InRange(rig.pivot.localEulerAngles.y, 0, 10);
		// The agent's sphere collider is expected to have radius 1.
		Assert.Equal(1, sphere.radius);
	}

	[Fact]
	public void NameTheLandmarks()
	{
		Scene();
		JulianOverworldLabel label = Add<JulianOverworldLabel>("Label");
		label.labelText = label.gameObject.AddComponent<GUIText>();
		label.labelBox = Add<MeshRenderer>("Box", label.gameObject).transform;
		// Two trigger boxes, 6 wide at height -20, centred on x 0 and x 4, so they overlap from x
		// 1 to x 3.
		foreach (var (name, x) in new[] { ("Old mill", 0), ("Tower", 4) })
		{
			GameObject l = Obj(name, new Vector3(x, -20, 0));
			l.AddComponent<BoxCollider>().size = new Vector3(6, 2, 6);
			l.collider.isTrigger = true;
			l.AddComponent<JulianOverworldLandmark>().label = name;
		}
		Transform b = Obj("Bird", V(-2, 0)).transform;
		JulianOverworldLandmarkAgent under = Add<JulianOverworldLandmarkAgent>("Under");
		(under.bird, under.tag) = (b, "Companion");
		under.gameObject.AddComponent<SphereCollider>();
		Go();
		float Alpha() => label.labelText.material.GetFloat("_Alpha");
		Host.Step(3);
		// Three frames in, the under-agent sits at the bird's x and z at the landmarks' height of
		// -20, inside the old mill's box.
		Assert.Equal(new Vector3(-2, -20, 0), under.transform.position);
		// The label shows the landmark's name in capitals.
		Assert.Equal("OLD MILL", label.labelText.text);
		float a = Alpha();
		Host.Run(0.25f);
		// Text alpha rises by 0.5 in 0.25 s. Half a second later the box is fully opaque, and its
		// x scale is 148 / Screen.width / 2.
		Assert.Equal(a + 0.5f, Alpha(), 0.02f);
		Host.Run(0.5f);
		Assert.Equal(1, label.labelBox.renderer.material.GetFloat("_Alpha"));
		Assert.Equal(148f / Screen.width / 2, label.labelBox.localScale.x, 4);
		// At x 2 the agent is inside both boxes and the tower must win; at x 6 it is inside the
		// tower's box alone.
		foreach (float x in new[] { 2f, 6f })
		{
			b.position = V(x, 0);
			Host.Step(3);
			Assert.Equal("TOWER", label.labelText.text);
		}
		// Suppressing pulls the text alpha to about 0.5 within 0.25 s. After Unsuppress(true) and
		// flying clear of both boxes, the label text empties while the alpha stays near 0.5.
		label.Suppress();
		Host.Run(0.25f);
		Assert.Equal(0.5f, Alpha(), 0.05f);
		label.Unsuppress(true);
		b.position = V(20, 0);
		Host.Run(0.55f);
		Assert.Equal("", label.text);
		Assert.Equal(0.5f, Alpha(), 0.05f);
	}

	[Fact]
	public void FlightSounds()
	{
		Scene();
		Add<AudioManager>("_AudioManager");
		Transform b = Obj("Bird", V(3, 4)).transform;
		JulianOverworldSounds s = Add<JulianOverworldSounds>("Sounds");
		// The clips last 0.1 s, so the flap source has stopped between flaps and each new flap
		// shows as a rise from not playing to playing.
		AudioClip[] c = "wind pad outer flap".Split(' ').Select(n => Host.CreateAudioClip(n, 0.1f)).ToArray();
		(s.bird, s.windClip, s.padClip, s.outerPadClip, s.flapClip) = (b, c[0], c[1], c[2], c[3]);
		(s.windVolume, s.padVolume, s.outerPadVolume, s.flapVolume, s.flapPitch) = (0.5f, 0.8f, 0.6f, 0.7f, 1.5f);
		JulianOverworldPulse p = Add<JulianOverworldPulse>("Pulse");
		(p.julian, p.pulse, p.timeScale) = (b, Add<MeshRenderer>("Ring", p.gameObject).transform, 1);
		Go();
		int flaps = 0;
		// Counts frames where the flap source goes from not playing to playing, up to 3 s of game
		// time.
		for (bool was = false, now; Time.time < 3; was = now)
		{
			Host.Step();
			// The flap source may not exist before the first flap, so it is tested for null before
			// isPlaying is read.
			now = Src(c[3]) && Src(c[3]).isPlaying;
			flaps += now && !was ? 1 : 0;
		}
		// The phase wraps each 2π/5 s and flaps just before: at 1.13 s and 2.39 s.
		Assert.Equal(2, flaps);
		Assert.Equal(1.5f, Src(c[3]).pitch);
		Assert.Equal(0.7f, Src(c[3]).volume);
		// Wind volume and pitch share one level k: volume = 0.5 × (0.25 + 0.75k) and pitch = 0.75
		// + 0.25k. For example, k = 1 gives volume 0.5 and pitch 1.
		Assert.Equal((Src(c[0]).volume / 0.5f - 0.25f) / 0.75f, (Src(c[0]).pitch - 0.75f) / 0.25f, 3);
		// With the bird 5 units from the origin, the pad plays at its full 0.8 and the outer pad
		// is silent.
		Assert.Equal("0.8 0", Src(c[1]).volume + " " + Src(c[2]).volume);
		// The pulse sits under the bird, 0.01 above the ground, and its texture scrolls by -5t/2π.
		Assert.Equal(new Vector3(3, 0.01f, 4), p.transform.position);
		Assert.Equal(-5 * Time.time / (2 * Mathf.PI), p.pulse.renderer.material.mainTextureOffset.y, 3);
		// Moved out to (30, 0), after 5 s the pad falls to half its volume and the outer pad rises
		// to half of its own.
		b.position = V(30, 0);
		Host.Run(5);
		Assert.Equal(0.4f, Src(c[1]).volume, 0.01f);
		Assert.Equal(0.3f, Src(c[2]).volume, 0.01f);
	}

	[Fact]
	public void OpenTheNotes()
	{
		Scene();
		Levels.SceneManagers();
		// The mouse is placed at 0.9 of the screen's width and height, matching the icon's (0.9,
		// 0.9) position within its 0.1 trigger extents.
		GameObject n = Obj("Notes", new Vector3(0.9f, 0.9f, 0));
		n.AddComponent<MeshRenderer>();
		JulianOverworldNotesIcon icon = n.AddComponent<JulianOverworldNotesIcon>();
		icon.triggerExtents = new Vector2(0.1f, 0.1f);
		Go();
		// One click: press, a frame, release, a frame.
		void Release() { Host.MouseDown(); Host.Step(); Host.MouseUp(); Host.Step(); }
		Host.MoveMouse(0.9f * Screen.width, 0.9f * Screen.height);
		Host.Step();
		// Hovering takes over the click and tints the icon.
		Assert.True(Cursor.main.clickOverride);
		Assert.Equal(new Color(0, 1, 0.53f, 1), icon.renderer.material.GetColor("_Color"));
		// During a conversation the icon hides, stops overriding clicks, and a click does not
		// pause.
		EventManager.TriggerEvent("start-conversation");
		Release();
		Assert.False(PauseMenu.main.isPaused || icon.renderer.enabled || Cursor.main.clickOverride);
		EventManager.TriggerEvent("end-conversation");
		// Once the conversation ends, the icon shows again. A click then opens the pause menu,
		// which releases the override, and the notes are shown on the next frame.
		Assert.True(icon.renderer.enabled);
		Release();
		Assert.True(PauseMenu.main.isPaused);
		Assert.False(Cursor.main.clickOverride);
		Host.Step();
		Assert.StartsWith("Notes", Shown());
	}
}
