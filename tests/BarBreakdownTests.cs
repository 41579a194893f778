/*
 * Builds small bar and breakdown scenes in code, wakes them, then steps simulated frames and
 * asserts on transforms, lights, renderer material floats, animation states and shader globals.
 * Helpers create each piece (ceiling, bar staging, camera pair, bike rig), attach components and
 * fill fields directly or by field name through Set. Each test builds its objects before Go or
 * Levels.Wake, then drives the scene with key taps, MIDI messages, mouse clicks or timed runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class BarBreakdownTests : GameTest
{
	/// <summary>
	/// Without a parent the object comes from Levels.Root; with one, a plain GameObject is
	/// reparented. Position is set after parenting, so `at` is always a world position.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, Vector3 at = default(Vector3))
	{
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// Returns the transform of a child that carries a MeshRenderer, so Get can read floats from
	/// its material.
	/// </summary>
	static Transform Mesh(string name, GameObject parent) { return Obj(name, parent).AddComponent<MeshRenderer>().transform; }

	/// <summary>
	/// Reads _Albedo unless told otherwise; callers pass _Emit or _Alpha where another value is
	/// checked.
	/// </summary>
	static float Get(Transform t, string property = "_Albedo") { return t.renderer.material.GetFloat(property); }

	static float Global(string name) { return Host.GlobalFloat(name); }

	/// <summary>
	/// Every state gets the same length and ClampForever, so a finished clip holds its last frame.
	/// Returns the object so a call can be nested as another object's parent.
	/// </summary>
	static GameObject Clips(GameObject go, float length, params string[] names)
	{
		var a = go.AddComponent<Animation>();
		foreach (string n in names) Host.AddAnimationState(a, n, length).wrapMode = WrapMode.ClampForever;
		return go;
	}

	/// <summary>
	/// One frame after waking, so the first update has run before any assertion.
	/// </summary>
	static void Go()
	{
		Levels.Wake();
		Host.Step();
	}

	// A MIDI controller that has sent its highest value.
	static void Midi(int controller)
	{
		// The controller object is added and woken here, after the scene's own Go. 0xB0 is a MIDI
		// control-change status byte and 127 is the highest 7-bit value.
		Obj("MIDI").AddComponent<MidiControl>();
		Levels.Wake();
		MidiControl.main.OnMidiMessage(0xB0, controller, 127);
		Host.Step();
	}

	static BarCeiling Ceiling()
	{
		// Builds the ceiling that Bar reaches through BarCeiling.main when the outside test
		// elevates or lowers it.
		var c = Obj("Ceiling").AddComponent<BarCeiling>();
		(c.offsetFactor, c.origin) = (0.1f, Obj("Origin", c.gameObject).transform);
		return c;
	}

	static BarStaging Bar(out Camera cam)
	{
		// Bar always creates its own ceiling first, so BarCeiling.main exists for every staging
		// test.
		Ceiling();
		cam = Levels.MainCamera();
		var s = Obj("Staging").AddComponent<BarStaging>();
		var g = s.gameObject;
		(s.mainLight, s.windowLight) = (Obj("Main", g).AddComponent<Light>(), Obj("Window", g).AddComponent<Light>());
		// Set assigns each field by its name string, so every word here must match a BarStaging
		// field exactly.
		foreach (string f in "outside outsideGlow outsideLines outsideTrees stageLights stageLightGlow christmasLights".Split(' ')) Set(s, f, Mesh(f, g));
		(s.ceilingLights, s.overheadLightTransform, s.stageLightTransform) = (new[] { Mesh("Lamp", g) }, Obj("Over", g, new Vector3(0, 3, 0)).transform, Obj("Spot", g, new Vector3(5, 2, 0)).transform);
		(s.overheadLightColor, s.stageLightColor, s.overheadLightRange, s.stageLightRange, s.overheadLightIntensity, s.stageLightIntensity) = (Color.red, Color.blue, 4, 8, 1, 2);
		return s;
	}

	// The main camera, and the bike camera two levels under the rig that spins the wheels.
	static Breakdown Cams(bool debug = false)
	{
		var main = Levels.MainCamera();
		// The spin clip sits on BikeRig, two parents above the camera, which is why the test
		// reaches it through transform.root.
		var bike = Obj("BikeCamera", Obj("Mount", Clips(Obj("BikeRig"), 1, "BreakdownSpin")));
		bike.tag = "MainCamera";
		var b = Obj("Breakdown").AddComponent<Breakdown>();
		(b.mainCamera, b.bikeCamera, b.debugBikeDetail) = (main, bike.AddComponent<Camera>(), debug);
		return b;
	}

	// The bike under the rig that holds its drive-by and pull-up, Junebug riding it.
	static BreakdownBike Bike()
	{
		// The drive-by and pull-up clips are 20 s long on the rig above the bike; the rider's
		// clips are 3 s.
		var bike = Obj("Bike", Clips(Obj("Rig"), 20, "BreakdownDriveBy", "BreakdownPullUp")).AddComponent<BreakdownBike>();
		bike.body = Obj("Body", bike.gameObject).transform;
		var j = Clips(Obj("Junebug", bike.gameObject), 3, "JunebugIdle", "JunebugWalk", "JunebugRun", "BreakdownJunebugRiding", "BreakdownJunebugDismount");
		// The agent starts disabled; the dismount test expects it to be enabled once Junebug
		// leaves the bike.
		j.AddComponent<NavMeshAgent>().enabled = false;
		j.AddComponent<CharacterPlatformMovement>();
		j.AddComponent<CharacterManager>();
		// The dismount spot lies at x = 3, and the dismount test expects Junebug to stop within
		// 2.4 to 3.6.
		j.AddComponent<BreakdownJunebug>().dismountPosition = Obj("Spot", null, new Vector3(3, 0, 0)).transform;
		return bike;
	}

	[Fact]
	public void CeilingRisesAndLowersFromItsOrigin()
	{
		var c = Ceiling();
		var near = Obj("Near", c.gameObject).AddComponent<BarCeilingTile>().transform;
		var far = Obj("Far", c.gameObject, new Vector3(10, 0, 0)).AddComponent<BarCeilingTile>().transform;
		Func<float[]> z = () => new[] { near.localPosition.z, far.localPosition.z };
		Go();
		// With 0.1 s frames, key 1 elevates the ceiling. After 10 s the near tile, at the origin,
		// has risen while the far tile, 10 units out, has not moved yet; 35 s later both rest at
		// 10.
		Host.FrameTime = 0.1f;
		Host.Tap(KeyCode.Alpha1);
		Host.Run(10);
		True(c.elevated && z()[0] > 0 && z()[1] == 0);
		Host.Run(35);
		Equal(new[] { 10f, 10 }, z());
		// Key 2 lowers the ceiling. After 5 s the far tile has started dropping while the near one
		// is still at 10, so lowering runs in the opposite order to rising.
		Host.Tap(KeyCode.Alpha2);
		Host.Run(5);
		True(!c.elevated && z()[0] == 10 && z()[1] < 10);
		Host.Run(35);
		Equal(new[] { 0f, 0 }, z());
	}

	[Fact]
	public void BarLightMovesFromTheLampToTheStage()
	{
		var s = Bar(out _);
		// At lightTime 0.25 the main light still sits on the lamp at x = 0, with range 4 and red
		// colour, while the window light and the material floats take the values listed. Each
		// value is rounded to 4 places before the array comparison.
		s.lightTime = 0.25f;
		Go();
		Equal(0.375f, s.windowLight.intensity, 4);
		InRange(s.mainLight.intensity, 0.595f, 0.625f);
		Func<float[]> got = () => new[] { s.mainLight.transform.position.x, s.mainLight.range, s.mainLight.color.r, Get(s.stageLights), Get(s.christmasLights, "_Emit"), Get(s.stageLightGlow), Get(s.ceilingLights[0], "_Emit"), s.windowLight.intensity }.Select(v => (float)Math.Round(v, 4)).ToArray();
		Equal(new[] { 0, 4, 1, 0.5f, 0, 0, 0.5f, 0.375f }, got());
		// MIDI controller 1 takes over.
		Midi(1);
		// Controller 1 at 127 puts every value at the stage end: x = 5, range 8, blue light, full
		// stage emission, lamp off, window light 0, intensity 2.
		Equal(new[] { 5, 8, 0, 1f, 1, 1, 0, 0 }, got());
		Equal(2, s.mainLight.intensity, 4);
	}

	[Fact]
	public void OutsideShowsAwayFromTheMiddleOnlyUnderTheLoweredCeiling()
	{
		var s = Bar(out Camera cam);
		Transform[] o = { s.outside, s.outsideGlow, s.outsideLines, s.outsideTrees };
		// Moves the camera, steps a frame and returns one 0 or 1 per outside renderer, in the
		// order of o.
		Func<float, string> at = x =>
		{
			cam.transform.localPosition = new Vector3(x, 0, 0);
			Host.Step();
			return string.Concat(o.Select(t => t.renderer.enabled ? "1" : "0"));
		};
		Go();
		// With the ceiling lowered, the camera at x = 0 hides all four renderers and x = -5 shows
		// them, with the trees' albedo at 0.2593. Once elevated, even x = 10 hides them, although
		// outsideLines' albedo reads 1.
		Equal("0000", at(0));
		Equal("1111", at(-5));
		Equal(0.2593f, Get(o[3]), 4);
		Equal("0000", at(0));
		BarCeiling.main.Elevate();
		Equal("0000", at(10));
		Equal(1, Get(o[2]));
		BarCeiling.main.Lower();
		Equal("1111", at(10));
	}

	[Fact]
	public void TestSceneSweepsTheCameraUnlessMidiMovesIt()
	{
		var cam = Levels.MainCamera();
		// At speed 0.1, after 12.5 s the camera's local x lies between -5 and -4.9. Controller 0
		// at its highest value then sets it to 10 in one step.
		Obj("Test").AddComponent<BarTest>().speed = 0.1f;
		Go();
		Host.Run(12.5f);
		InRange(cam.transform.localPosition.x, -5, -4.9f);
		Midi(0);
		Equal(10, cam.transform.localPosition.x);
	}

	[Fact]
	public void BreakdownSwitchesCameras()
	{
		var b = Cams();
		Go();
		// The main camera starts on with the spin clip at speed 0.02; K switches to the bike
		// camera and J switches back.
		True(b.mainCamera.enabled && !b.bikeCamera.enabled);
		Equal(0.02f, b.bikeCamera.transform.root.animation["BreakdownSpin"].speed);
		Host.Tap(KeyCode.K);
		True(!b.mainCamera.enabled && b.bikeCamera.enabled);
		Host.Tap(KeyCode.J);
		True(b.mainCamera.enabled && !b.bikeCamera.enabled);
		// debugBikeDetail starts on the bike camera.
		b = Cams(true);
		// A second breakdown is built, and waking alone is enough to check its starting camera.
		Levels.Wake();
		True(!b.mainCamera.enabled && b.bikeCamera.enabled);
	}

	static TextAsset Talk(string ending, string line, string more = "")
	{
		// A one-scene conversation whose talk element names the event fired at its end. `more`
		// goes before the line, for example a setGameVar tag.
		return Host.CreateTextAsset("Talk", "<talk endingEvent='" + ending + "'><scene name='intro' nextScene='end'>" + more + "<line>" + line + "</line></scene></talk>");
	}

	// The line shows after about that wait, on the bike camera or the main one; then its end button is clicked.
	static void Shows(string line, float seconds, bool bike)
	{
		float t = Time.time;
		// Waits up to seconds + 1 and requires more than seconds - 0.2 to have passed, so a line
		// that shows too early fails.
		True(Host.RunUntil(() => Shown().Contains(line), seconds + 1) && Time.time - t > seconds - 0.2f);
		True(Breakdown.main.bikeCamera.enabled == bike && Breakdown.main.mainCamera.enabled != bike);
		// Waits for the end button's text, then presses and releases the mouse two frames apart to
		// click it.
		Host.RunUntil(() => Shown().Contains("———×———"), 5);
		Host.MouseDown();
		Host.Step(2);
		Host.MouseUp();
		Host.Step();
	}

	[Fact]
	public void ConversationsDriveTheBreakdown()
	{
		GameState();
		var b = Cams();
		Obj("Input").AddComponent<InputManager>();
		var cursor = Obj("Cursor").AddComponent<Cursor>();
		var display = Dialogs().GetComponent<DialogDisplay>();
		Obj("Overlay").AddComponent<DialogOverlay>();
		var rig = Bike().transform.parent.animation;
		var car = Obj("Car").AddComponent<Actor>();
		// The car's open action depends on conway-limp, which the first conversation sets; one
		// icon on the car's modal shows that it took effect.
		var open = car.gameObject.AddComponent<EventAction>();
		(open.action, open.condition) = ("open", "conway-limp");
		var seq = Obj("Sequencing").AddComponent<BreakdownDialogSequencing>();
		seq.initialConversation = Talk("complete-aaa-call", "Dead battery.", "<setGameVar name='conway-limp' value='true'/>");
		seq.junebugInitialConversation = Talk("end-junebug-initial", "Need a hand?");
		seq.junebugAfterPassingTruckConversation = Talk("end-junebug-after-passing", "Truck passed.");
		seq.afterMotorcycleConversation = Talk("bike-passing-conversation-end", "She rides.");
		seq.ensembleConversation = Talk("", "All here.");
		seq.actors = new List<Actor> { car };
		Go();
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		True(cursor.screenSpace);
		// Each conversation's ending event leads to the next one after about the given wait.
		// Junebug's two lines show on the bike camera; the first line's focal point is the screen
		// centre.
		Shows("Dead battery.", 3, false);
		Equal(new Vector3(0.5f, 0.5f, 0), display.focalPoint);
		Host.Step(2);
		Single(car.modal.icons);
		Shows("Need a hand?", 10, true);
		// After Junebug's opening line the view is back on the main camera, the drive-by plays and
		// the bike's global albedo is 0. After "She rides." the pull-up plays at albedo 1, and the
		// ensemble ends with Junebug unparented.
		True(b.mainCamera.enabled && rig["BreakdownDriveBy"].enabled && Global("_BreakdownBikeAlbedo") == 0);
		Shows("Truck passed.", 5, true);
		True(b.mainCamera.enabled);
		Shows("She rides.", 3, false);
		True(rig["BreakdownPullUp"].enabled && Global("_BreakdownBikeAlbedo") == 1);
		Shows("All here.", 10, false);
		Null(BreakdownJunebug.main.transform.parent);
	}

	[Fact]
	public void BikePullsUpAndJunebugDismounts()
	{
		Levels.MainCamera();
		var bike = Bike();
		Go();
		var rig = bike.transform.parent.animation;
		var j = BreakdownJunebug.main;
		var a = j.animation;
		a.Play("BreakdownJunebugRiding");
		// Key 2 starts the pull-up while the body stays at local z ≈ 0.
		Host.Tap(KeyCode.Alpha2);
		True(rig["BreakdownPullUp"].enabled);
		InRange(bike.body.localPosition.z, -0.01f, 0.01f);
		var d = a["BreakdownJunebugDismount"];
		// The dismount starts between 6.9 and 7.1 s, with the dismount and riding clips both on
		// layer 50.
		Host.Run(6.9f);
		False(d.enabled);
		True(Host.RunUntil(() => d.enabled, 0.2f) && d.layer == 50 && a["BreakdownJunebugRiding"].layer == 50);
		// Junebug stays parented for about 2.2 s more, then within 0.1 s is unparented with its
		// agent enabled. The dismount is still fading out 0.3 s later, is off 0.2 s after that,
		// and Junebug then walks to the spot.
		Host.Run(2.2f);
		True(j.transform.parent);
		Host.Run(0.1f);
		True(j.transform.parent == null && j.GetComponent<NavMeshAgent>().enabled);
		Host.Run(0.3f);
		True(d.enabled && d.weight < 1);
		Host.Run(0.2f);
		False(d.enabled);
		Host.Run(3);
		InRange(j.transform.position.x, 2.4f, 3.6f);
	}

	[Fact]
	public void CloseupBlursTheWheelsAndFadesTheGlare()
	{
		var cam = Levels.MainCamera().transform;
		(cam.position, cam.forward) = (new Vector3(0, 3, 10), -Vector3.forward);
		var go = Obj("Motorcycle");
		var m = go.AddComponent<Motorcycle>();
		foreach (string f in "blur spokeBlurHandle glare headlight".Split(' ')) Set(m, f, Mesh(f, go));
		(m.spokesSolid, m.spokesTransparent, m.currentCamera, m.manualBlur) = (new[] { Mesh("Solid", go) }, new Transform[0], cam, true);
		var c = go.AddComponent<BreakdownBikeCloseup>();
		foreach (string f in "blurFrontWheel blurBackWheel blurSidecarWheel glare".Split(' ')) Set(c, f, Mesh(f, go));
		var w = new[] { c.blurFrontWheel, c.blurBackWheel, c.blurSidecarWheel };
		(c.currentCamera, c.root, c.spokeBlurSpeed) = (cam, Obj("Root", go, new Vector3(0, 1, 5)).transform, 60);
		Go();
		Host.Step();
		// After two frames full blur shows and the solid spokes are hidden. The glare sits on the
		// root, faces +z toward the camera, and its albedo is 1.
		True(m.blurAmount == 1 && m.blur.renderer.enabled && !m.spokesSolid[0].renderer.enabled);
		True(Get(c.glare) == 1 && c.glare.position == c.root.position && Vector3.Angle(c.glare.forward, Vector3.forward) < 0.1f);
		float yaw = w[0].localEulerAngles.y;
		Host.Run(1);
		// After 1 s the front wheel has turned between 14.9 and 120.1 degrees, and all three
		// wheels share one rotation. Turning the camera to +x drops the glare to 0.
		InRange(Mathf.DeltaAngle(w[0].localEulerAngles.y, yaw), 14.9f, 120.1f);
		True(w.All(t => t.localEulerAngles == w[0].localEulerAngles));
		InRange(go.transform.localPosition.z, -1.01f, 1.01f);
		cam.forward = Vector3.right;
		Host.Step();
		Equal(0, Get(c.glare));
	}

	[Fact]
	public void OnlyTheMotorcycleShakesDebrisAndTrees()
	{
		var d = Clips(Obj("Debris"), 2, "BreakdownDebris").AddComponent<BreakdownDebris>();
		var piece = Obj("Can", Obj("Object", d.gameObject), new Vector3(1, 0, 0)).transform;
		(d.transformDebris, d.finalOffset, d.finalEulers) = (true, new Vector3(1, 0, 4), new Vector3(0, 90, 0));
		var tree = Obj("Tree").AddComponent<BreakdownTree>();
		var branch = Obj("Branch", tree.gameObject).transform;
		branch.localRotation = Quaternion.Euler(30, 0, 0);
		tree.branches = new[] { new BreakdownTreeBranch { transform = branch, amplitude = 10, phase = 0.25f } };
		(tree.amplitude, tree.shiftOrigin, tree.shiftRadius) = (0.2f, Obj("Origin", tree.gameObject, new Vector3(0, 2, 0)).transform, 6);
		// Debris and tree carry triggers; the first collider, named Truck, overlaps them without
		// starting the debris clip or raising the tree's amplitude.
		d.gameObject.AddComponent<BoxCollider>().isTrigger = tree.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		var bike = Obj("Truck");
		bike.AddComponent<BoxCollider>();
		Go();
		Host.Run(1);
		// Without the motorcycle the tree still publishes its time, shift origin and radius, and
		// the branch sways off its rest rotation by at most 4 degrees.
		InRange(Global("_BreakdownTreeTime"), 1, 5.1f);
		True(Host.GlobalVector("_BreakdownTreeOrigin") == new Vector3(0, 2, 0) && Global("_BreakdownTreeRadius") == 6);
		InRange(Quaternion.Angle(branch.localRotation, Quaternion.Euler(30, 0, 0)), 1e-3f, 4);
		False(d.animation["BreakdownDebris"].enabled || tree.amplitude != 0.2f);
		(bike.name, bike.transform.position) = ("Motorcycle", Vector3.right * 20);
		Host.Step(3);
		bike.transform.position = Vector3.zero;
		// Within 0.6 s the tree's amplitude reaches 1 and the shader amplitude 3. Half a second
		// later the debris piece is halfway to z = 4; after 4 s more the amplitudes are back to
		// 0.2 and 1, and the piece rests at finalOffset with finalEulers.
		True(Host.RunUntil(() => Global("_BreakdownTreeAmplitude") > 2.99f && tree.amplitude > 0.99f, 0.6f));
		Host.Run(0.5f);
		InRange(piece.localPosition.z, 1.5f, 2.5f);
		Host.Run(4);
		True(Mathf.Abs(tree.amplitude - 0.2f) < 1e-5f && Global("_BreakdownTreeAmplitude") == 1);
		True(piece.localPosition == new Vector3(1, 0, 4) && Vector3.Distance(piece.localEulerAngles, new Vector3(0, 90, 0)) < 1e-3f);
	}

	[Fact]
	public void TruckHazardsBlinkAndTheSkyFollowsTheView()
	{
		var cam = Levels.MainCamera().transform;
		var t = Obj("Truck").AddComponent<BreakdownTruck>();
		(t.body, t.hazards, t.hazardsTimeScale) = (Obj("Body", t.gameObject).transform, Mesh("Hazards", t.gameObject), 2);
		var s = Obj("Sky").AddComponent<BreakdownSky>();
		(s.cameraTransform, s.skyTransform, s.backlight) = (cam, Mesh("Dome", s.gameObject), Obj("Back", s.gameObject).AddComponent<Light>());
		Go();
		float start = Time.time;
		// With hazardsTimeScale 2, the hazards' albedo dips below 1 after about 0.25 s and is back
		// at 1 after about 0.5 s.
		True(Host.RunUntil(() => Get(t.hazards) < 1, 1));
		InRange(Time.time - start, 0.23f, 0.27f);
		True(Host.RunUntil(() => Get(t.hazards) == 1, 1));
		InRange(Time.time - start, 0.48f, 0.52f);
		InRange(t.body.localPosition.z, -0.01f, 0.01f);
		// Facing +z or -z gives backlight 0.5 and sky albedo 1; facing +x gives 2 and 0.
		foreach (var (forward, back, sky) in new[] { (Vector3.forward, 0.5f, 1f), (-Vector3.forward, 0.5f, 1f), (Vector3.right, 2f, 0f) })
		{
			cam.forward = forward;
			Host.Step();
			Equal(back, s.backlight.intensity, 4);
			Equal(sky, Get(s.skyTransform), 4);
		}
	}
}
