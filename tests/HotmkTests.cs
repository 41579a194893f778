/*
 * Builds pieces of the Hotmk level in code and checks how they behave. The camera rig frames the
 * player by depth and orbits at the top, and entry points and exits are carried through the save.
 * A conversation is gated on a variable, and the fire, lighting, vehicles, bridge and intern
 * respond to time or to the player's position. Scenes are put together with Obj and Char; tests
 * that need the player and rig call Level first, and Go calls Levels.Wake and takes one step
 * before anything is measured. Depth is the player's y divided by -55, so y = -27.5 is halfway.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class HotmkTests : GameTest
{
	HotmkCamera rig;
	CharacterManager conway;

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>
	/// Without a parent the object becomes a scene root through Levels.Root; with one it is a plain
	/// child. The position is set after parenting, so it is in world space either way.
	/// </summary>
	static GameObject Obj(string name, Vector3 at, GameObject parent = null)
	{
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// One child per space-separated name, each with a component of type T, returned in the order
	/// given.
	/// </summary>
	static T[] Objs<T>(string names, GameObject parent) where T : Component
	{
		return names.Split(' ').Select(n => Obj(n, Vector3.zero, parent).AddComponent<T>()).ToArray();
	}

	/// <summary>
	/// A walking character whose animation states carry its name, e.g. ConwayIdle, ConwayWalk and
	/// ConwayRun.
	/// </summary>
	static CharacterManager Char(string name, Vector3 at)
	{
		var go = Obj(name, at);
		go.AddComponent<NavMeshAgent>();
		var a = go.AddComponent<Animation>();
		foreach (string c in new[] { "Idle", "Walk", "Run" }) Host.AddAnimationState(a, name + c, 1);
		go.AddComponent<CharacterPlatformMovement>();
		go.AddComponent<CharacterFollower>();
		return go.AddComponent<CharacterManager>();
	}

	/// <summary>
	/// Reads the float that the lighting code writes to the _Albedo property of the renderer's
	/// material.
	/// </summary>
	static float Albedo(Component c) { return c.renderer.material.GetFloat("_Albedo"); }

	// The level's rig as its scene holds it: rig, orbit, tilt, the main camera, the immediate orbit; Conway the player.
	void Level(Vector3 at)
	{
		// GameState comes first, so the variables exist before the level's objects wake.
		GameState();
		conway = Char("Conway", at);
		conway.tag = "Player";
		conway.gameObject.AddComponent<BoxCollider>();
		rig = Obj("CameraRig", Vector3.zero).AddComponent<HotmkCamera>();
		var orbit = Obj("Orbit", Vector3.zero, rig.gameObject);
		var tilt = Obj("Tilt", Vector3.zero, orbit);
		// The main camera hangs under Tilt, so both the orbit and the tilt carry it.
		Levels.MainCamera().transform.parent = tilt.transform;
		(rig.player, rig.orbitTransform, rig.tiltTransform, rig.orbitImmediateTransform) = (conway, orbit.transform, tilt.transform, Obj("Immediate", Vector3.zero, rig.gameObject).transform);
		(rig.panSmoothing, rig.panMaxSpeed, rig.orbitSmoothing, rig.orbitMaxSpeed, rig.orbitFactorSmoothing, rig.orbitFactorMaxSpeed) = (1, 0.2f, 0.3f, 5, 0.3f, 5);
	}

	static void Go()
	{
		Levels.Wake();
		Host.Step();
	}

	[Fact]
	public void CameraFramesByDepthAndOrbitsAtTheTop()
	{
		// Conway starts at depth 0.5 (y -27.5 of 55), with Shannon 2 units to his side following
		// him.
		Level(V(20, -27.5f, 5));
		var shannon = Char("Shannon", V(22, -27.5f, 5)).gameObject.AddComponent<CharacterCompanion>();
		shannon.target = conway;
		// The orbit boundary trigger starts far above and is later moved onto Conway to put him
		// inside the top area.
		var top = Obj("Top", V(0, 50, 0));
		top.AddComponent<BoxCollider>().isTrigger = true;
		top.AddComponent<HotmkOrbitBoundary>();
		Go();
		// After a snap at this depth the camera sits 165 units back with a 12° field of view, and
		// the tilt and camera pitch are pinned.
		rig.SnapToPlayer();
		Transform cam = Camera.main.transform;
		True(Vector3.Distance(V(0, 0, 165), cam.localPosition) < 1e-3f);
		Equal(10.5f, cam.localEulerAngles.x, 3);
		Equal(12, Camera.main.fieldOfView, 3);
		Equal(21, rig.tiltTransform.localEulerAngles.x, 3);
		// After two seconds the smoothed orbit faces +z, while the immediate orbit points along
		// Conway's position from the origin.
		Host.Run(2);
		True(Vector3.Angle(Vector3.forward, rig.orbitTransform.forward) < 0.1f);
		True(Vector3.Angle(conway.transform.position, rig.orbitImmediateTransform.forward) < 0.1f);
		// Inside the boundary the rig reports atTop, orbits toward Conway's horizontal direction
		// (20, 0, 5), and both characters' mobility drops to 0. Moving the boundary away restores
		// mobility 1 and the +z orbit.
		top.transform.position = conway.transform.position;
		Host.Run(3);
		True(rig.atTop && Vector3.Angle(V(20, 0, 5), rig.orbitTransform.forward) < 1);
		True(conway.platform.mobility == 0 && shannon.manager.platform.mobility == 0);
		top.transform.position = V(0, 50, 0);
		Host.Run(3);
		True(!rig.atTop && Vector3.Angle(Vector3.forward, rig.orbitTransform.forward) < 1);
		True(conway.platform.mobility == 1 && shannon.manager.platform.mobility == 1);
	}

	[Theory]
	[InlineData("donald", false, 2)]
	[InlineData("somewhere", false, 0)]
	[InlineData("fixed-bridge", true, 3)]
	public void ConwayArrivesAtTheSavedEntryPoint(string entry, bool debug, int spot)
	{
		Level(Vector3.zero);
		GameStateManager.main.SetGameVar("hotmk-entry-point", entry);
		var p = Obj("Positioner", Vector3.zero).AddComponent<HotmkCharacterPositioner>();
		var spots = Objs<Transform>("BrokenBridge FixedBridge Donald Xanadu", p.gameObject);
		// The spots lie at y -5, -15, -25 and -35. "donald" picks Donald (depth 25/55 ≈ 0.45), and
		// an unknown entry falls back to the broken bridge. With debug on, the Xanadu debug
		// position wins over the saved fixed-bridge.
		for (int i = 0; i < 4; i++) spots[i].position = V(i, -10 * i - 5, 3);
		(p.conway, p.brokenBridge, p.fixedBridge, p.donald, p.xanadu) = (conway.transform, spots[0], spots[1], spots[2], spots[3]);
		(p.debug, p.debugPosition) = (debug, HotmkCharacterPositioner.DebugPosition.Xanadu);
		// Within these two steps the positioner moves Conway, and the rig's depth follows his new
		// y.
		Go();
		Host.Step();
		Equal(spots[spot].position, conway.transform.position);
		Equal(spots[spot].position.y / -55, rig.normalizedLocation);
	}

	[Theory]
	[InlineData("use-pdp", "xanadu", "Xanadu")]
	[InlineData("warp-to-distillery", "donald", "Distillery")]
	public void ExitsSaveTheEntryPointAndTravel(string e, string entry, string scene)
	{
		// Every level is registered so the exits can load TitleScene. Input, the fading camera and
		// the scene managers are present as in a real scene.
		Levels.RegisterAll();
		Levels.Root("_InputManager").AddComponent<InputManager>();
		Levels.FadingCamera();
		Levels.SceneManagers();
		var exits = Levels.Root("Exits");
		exits.AddComponent<HotmkUsePdp>();
		exits.AddComponent<HotmkWarpToDistillery>();
		GameState();
		Host.Step();
		// The exit has up to 4 seconds to load TitleScene. Reloading the save then shows the entry
		// point it wrote, e.g. use-pdp stores xanadu and names Xanadu as the scene to load.
		EventManager.TriggerEvent(e);
		True(Host.RunUntil(() => Application.loadedLevelName == "TitleScene", 4));
		Equal(scene, GlobalPersistentState.Get().sceneNameToLoad);
		SaveGame.LoadOrCreateSaveGame();
		Equal(entry, GameStateManager.main.GetGameVar("hotmk-entry-point").ToString());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ShannonTalksOnceAfterXanadu(bool played)
	{
		var state = GameState();
		// The conversation shows only when xanadu-played-full is "true". When it shows, the box is
		// centred: its left edge plus half its width is 0.5.
		state.SetGameVar("xanadu-played-full", played ? "true" : "false");
		Levels.MainCamera();
		Levels.Root("_InputManager").AddComponent<InputManager>();
		Levels.Root("Cursor").AddComponent<Cursor>();
		Dialogs();
		Levels.Root("Shannon").AddComponent<HotmkShannonAfterXanaduConversation>().conversation = Host.CreateTextAsset("Talk", "<talk><scene name='intro'><line>You came back.</line></scene></talk>");
		Go();
		Host.Run(3);
		Equal(played, Shown().Contains("You came back."));
		var box = (DialogBox)Object.FindObjectOfType(typeof(DialogBox));
		if (played) Equal(0.5f, box.Left + box.Width / 2, 4);
	}

	[Fact]
	public void FireDimsGlowAndLightBySharedSamples()
	{
		var f = Levels.Root("Fire").AddComponent<HotmkFire>();
		var parts = Objs<Transform>("Shadow Glow Smoke", f.gameObject);
		parts[1].gameObject.AddComponent<MeshRenderer>();
		(f.shadowLightSource, f.glow, f.smoke, f.fireLight) = (parts[0], parts[1], parts[2], parts[0].gameObject.AddComponent<Light>());
		(f.lightSourceSpeed, f.lightSourceAmplitude, f.glowSpeed, f.glowAmplitude, f.fireLightAmplitude, f.smokeRotateSpeed, f.fireLight.intensity) = (3, 0.5f, 5, 0.4f, 0.6f, 30, 2);
		// Setting the same seed before the test's four noises and again before the fire wakes
		// gives both the same samples, which the checks below depend on.
		Random.seed = 7;
		var n = Enumerable.Range(0, 4).Select(i => new Noise1(32)).ToArray();
		Random.seed = 7;
		Go();
		for (int i = 0; i < 30; i++, Host.Step())
		{
			// On each step the shadow light's offset is three noises at time × 3, scaled by 0.5.
			// One noise s at time × 5 dims both the glow albedo (1 − 0.4s) and the light intensity
			// from its start of 2 (2 − 0.6s).
			float t = Time.time, s = n[3].Cubic(t * 5);
			True(Vector3.Distance(V(n[0].Cubic(t * 3), n[1].Cubic(t * 3), n[2].Cubic(t * 3)) * 0.5f, parts[0].localPosition) < 1e-5f);
			Equal(1 - 0.4f * s, Albedo(parts[1]), 5);
			Equal(2 - 0.6f * s, f.fireLight.intensity, 5);
		}
		// The smoke turns 30° per second about z.
		Equal(Time.time * 30, parts[2].localEulerAngles.z, 2);
	}

	[Fact]
	public void LightingFollowsTheDepth()
	{
		// The rig is moved to x 1 while the player stands at x 3, which gives the glow's expected
		// local x of 2.
		Level(V(3, 0, 5));
		rig.transform.position = V(1, 0, 0);
		var l = Obj("Lighting", Vector3.zero).AddComponent<HotmkLighting>();
		l.ambientLight = Obj("Ambient", Vector3.zero, l.gameObject).AddComponent<Light>();
		var r = Objs<MeshRenderer>("Glow Ceiling Drips AmbientGlow", l.gameObject);
		(l.player, l.playerGlowNear, l.playerGlowFar, l.playerGlow, l.ceiling, l.drips, l.ambientGlow) = (conway.transform, 30, 90, r[0].transform, r[1].transform, r[2].transform, r[3].transform);
		Go();
		// depth, eased depth for the ambient light, player glow's albedo
		foreach (var (n, e, glow) in new[] { (0f, 0f, 0f), (0.3f, 0.1262f, 0.8f), (1f, 1f, 1f) })
		{
			// Depth n puts Conway at y -55n. e is the eased value the ambient light uses at that
			// depth, and glow is the expected albedo: 0 at the surface, where the glow renderer is
			// disabled.
			conway.transform.position = V(3, -55 * n, 5);
			rig.SnapToPlayer();
			Host.Step();
			Equal(n, rig.normalizedLocation, 5);
			// With e, the ambient light goes from y -25 to -50, range 40 to 100 and intensity 0.4
			// to 0.8. With the raw depth, the glow goes from y -20 to -60 and from z 30 to 90, the
			// near and far settings.
			True(Vector3.Distance(V(0, Mathf.Lerp(-25, -50, e), 0), l.ambientLight.transform.localPosition) < 1e-3f);
			Equal(Mathf.Lerp(40, 100, e), l.ambientLight.range, 2);
			Equal(Mathf.Lerp(0.4f, 0.8f, e), l.ambientLight.intensity, 3);
			True(Vector3.Distance(V(2, Mathf.Lerp(-20, -60, n), Mathf.Lerp(30, 90, n)), r[0].transform.localPosition) < 1e-3f);
			Equal(glow, Albedo(r[0]), 5);
			Equal(glow > 0, r[0].enabled);
			// The ceiling, the drips and the ambient glow fade together to 1 − e.
			True(r.Skip(1).All(c => Mathf.Abs(Albedo(c) - (1 - e)) < 1e-3f));
		}
	}

	[Fact]
	public void VehiclesAndBridgeTurnToThePlayersSide()
	{
		Level(V(0, 0, 5));
		GameObject[] parents = { Obj("TruckParent", Vector3.zero), Obj("BikeParent", Vector3.zero) };
		var truck = Obj("Truck", Vector3.zero, parents[0]).AddComponent<HotmkTruck>();
		var bike = Obj("Bike", Vector3.zero, parents[1]).AddComponent<HotmkMotorcycle>();
		(truck.body, bike.body, truck.hazards) = (Obj("Body", Vector3.zero, truck.gameObject).transform, Obj("Body", Vector3.zero, bike.gameObject).transform, Obj("Hazards", Vector3.zero, truck.gameObject).AddComponent<MeshRenderer>().transform);
		truck.hazardsTimeScale = 0.5f;
		var bridge = Obj("Bridge", Vector3.zero).AddComponent<HotmkHighway>();
		(bridge.bridgeFront, bridge.bridgeBack) = (Obj("Front", Vector3.zero, bridge.gameObject).transform, Obj("Back", Vector3.zero, bridge.gameObject).transform);
		var spin = Obj("Fan", Vector3.zero).AddComponent<HotmkSpin>();
		spin.eulerSpin = V(0, 45, 0);
		Go();
		// Runs to 1.5 s of game time, whatever Go used. With a hazards time scale of 0.5, the
		// albedo is near 0.5 at that point and near 1 at 2.1 s.
		Host.Run(1.5f - Time.time);
		Equal(0.5f, Albedo(truck.hazards), 1);
		Host.Run(0.6f);
		Equal(1, Albedo(truck.hazards), 1);
		// The body bobs on a triangle wave. With t = time × 8 mod 2, 1 − |t − 1| rises 0→1→0 every
		// quarter second, which maps to z from -0.01 to 0.01. The bike's body moves the same way.
		float t = Time.time * 8 % 2;
		Equal((1 - Mathf.Abs(t - 1)) * 0.02f - 0.01f, truck.body.localPosition.z, 4);
		Equal(truck.body.localPosition, bike.body.localPosition);
		// The fan turns 45° per second about y.
		True(Quaternion.Angle(Quaternion.Euler(0, 45 * Time.time, 0), spin.transform.rotation) < 0.1f);
		// With the player in front (z 5), both parents sit at (270, 0, 0) and only the front
		// bridge shows. With the player behind (z -5), they roll 180° and only the back bridge
		// shows.
		foreach (var (z, roll) in new[] { (5f, 0f), (-5f, 180f) })
		{
			conway.transform.position = V(0, 0, z);
			Host.Step();
			True(parents.All(p => Quaternion.Angle(Quaternion.Euler(270, 0, roll), p.transform.localRotation) < 0.1f));
			True(bridge.bridgeFront.gameObject.activeSelf == z > 0 && bridge.bridgeBack.gameObject.activeSelf == z < 0);
		}
	}

	[Fact]
	public void InternStaysOnTheCameraSideOfItsTarget()
	{
		Levels.MainCamera().transform.position = V(0, 0, -20);
		var intern = Obj("Intern", V(5, 0, 0)).AddComponent<HotmkInternActorFollower>();
		// The test adds no SphereCollider; the one read here comes with the follower component.
		var sphere = intern.GetComponent<SphereCollider>();
		sphere.center = V(0, 1, 0);
		intern.target = Obj("Spot", V(0, 0, 2)).transform;
		GameState();
		Host.Run(4);
		// With the camera at z -20 and the target at z 2, after 4 s the intern stands at (0, 0,
		// -6) and its collider centre lands on (0, 1, 2).
		True(Vector3.Distance(V(0, 0, -6), intern.transform.position) < 0.01f);
		True(Vector3.Distance(V(0, 1, 2), intern.transform.TransformPoint(sphere.center)) < 0.01f);
	}

	[Fact]
	public void InternTestWalksToTheFirstSpotThenEveryTwentySeconds()
	{
		Levels.MainCamera();
		var c = Char("Intern", Vector3.zero);
		var test = c.gameObject.AddComponent<HotmkInternTest>();
		(test.firstSpot, test.secondSpot) = (Obj("First", V(4, 0, 0)).transform, Obj("Second", V(-4, 0, 0)).transform);
		Go();
		// The first walk ends within 10 s; after that the intern goes to the other spot every 20
		// s.
		Host.Run(10);
		True(Vector3.Distance(test.firstSpot.position, c.transform.position) < 0.5f);
		Host.Run(20);
		True(Vector3.Distance(test.secondSpot.position, c.transform.position) < 0.5f);
		Host.Run(20);
		True(Vector3.Distance(test.firstSpot.position, c.transform.position) < 0.5f);
	}
}
