/*
 * Tests scene components by building GameObjects, filling their public fields and calling Go, then
 * moving time forward through Host.Step, Host.Run or RunTo and checking transforms, material
 * floats, global shader floats, line draws, shown dialog text and loaded levels. The Typewriter
 * and VectorNoise helpers build a shared fixture for several tests. VectorNoise also hooks the
 * heard list, so a test that uses it can count "vector-glitch-peak" events. Tests that set
 * Random.seed before Go get the same random draws on every run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

public class XanaduTests : GameTest
{
	/// <summary>
	/// Filled only by the "vector-glitch-peak" listener. xUnit builds a new test class instance for
	/// each test, so the list starts empty in each one.
	/// </summary>
	readonly List<string> heard = new List<string>();

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	// A root of the scene, or a child of parent.
	static GameObject Obj(string name, GameObject parent = null)
	{
		// Unity's bool conversion on parent picks the branch. A child is a plain new GameObject
		// that is then reparented, and anything else becomes a scene root.
		var go = parent ? new GameObject(name) : Levels.Root(name);
		if (parent) go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(string name, bool rendered = false) where T : Component
	{
		var go = Obj(name);
		// The MeshRenderer is added before T, so tests can read renderer.material from the
		// returned component.
		if (rendered) go.AddComponent<MeshRenderer>();
		return go.AddComponent<T>();
	}

	static void Go()
	{
		// Waking the level and then taking one step means every component has run its first frame
		// before a test asserts.
		Levels.Wake();
		Host.Step();
	}

	/// <summary>
	/// InRange is inclusive, so expected 0.5 with the default tolerance accepts 0.4999 to 0.5001.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 1e-4f) { InRange(actual, expected - tolerance, expected + tolerance); }

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) { True(Vector3.Distance(expected, actual) < tolerance, actual.ToString()); }

	/// <summary>
	/// Runs only the time left after Time.time. For example, at 0.25 a call to RunTo(0.5) runs 0.25
	/// seconds.
	/// </summary>
	static void RunTo(float time) { Host.Run(time - Time.time); }

	/// <summary>
	/// Wraps one line in a talk document with a single 'intro' scene, and names the asset after the
	/// line.
	/// </summary>
	static TextAsset Talk(string line) { return Host.CreateTextAsset(line, "<talk><scene name='intro'><line>" + line + "</line></scene></talk>"); }

	[Theory]
	[InlineData(true, "Repaired.", "Glitch.")]
	[InlineData(false, "Glitch.", "Repaired.")]
	public void XanaduTalksThenLeavesForHotmk(bool visited, string said, string unsaid)
	{
		Levels.RegisterAll();
		Levels.FadingCamera();
		Levels.SceneManagers();
		Levels.Root("_InputManager").AddComponent<InputManager>();
		Levels.Root("Cursor").AddComponent<Cursor>();
		Dialogs();
		var x = Levels.Root("Xanadu").AddComponent<XanaduDialog>();
		(x.repairedConversation, x.glitchConversation) = (Talk("Repaired."), Talk("Glitch."));
		// The game var is a "true" or "false" string, and it picks which conversation is spoken.
		GameState().SetGameVar("distillery-visited-distillery", visited ? "true" : "false");
		Host.Step();
		Host.Run(0.9f);
		DoesNotContain(said, Shown());
		Host.Run(2);
		Contains(said, Shown());
		DoesNotContain(unsaid, Shown());
		var box = (DialogBox)Object.FindObjectOfType(typeof(DialogBox));
		// The dialog box's horizontal centre must sit at 0.5.
		Near(0.5f, box.Left + box.Width / 2);

		EventManager.TriggerEvent("end-xanadu");
		True(Host.RunUntil(() => Application.loadedLevelName == "TitleScene", 4));
		True(Host.RunUntil(() => Shown() == "SCENE 2|HOTMK", 2), Shown());
		True(Host.RunUntil(() => Application.loadedLevelName == "Hotmk", 8));
	}

	/// <summary>
	/// carriageExtent 0.5 puts column c at c*width - 0.5, which is what At expects.
	/// </summary>
	XanaduTypewriter Typewriter(int keyCount)
	{
		var root = Obj("Typewriter");
		var w = root.AddComponent<XanaduTypewriter>();
		(w.typewriter, w.carriage, w.paper, w.keys) = (Obj("Body", root).transform, Obj("Carriage", root).transform, Obj("Paper", root).transform, Obj("Keys", root).transform);
		w.paper.gameObject.AddComponent<MeshRenderer>();
		for (int i = 0; i < keyCount; i++) Obj("Key" + i, w.keys.gameObject);
		w.carriageExtent = 0.5f;
		Go();
		return w;
	}

	static IEnumerable<Transform> Keys(XanaduTypewriter w) { return w.keys.Cast<Transform>(); }

	[Fact]
	public void TypewriterTypesReturnsAndFollowsTheConsoleKeys()
	{
		var w = Typewriter(5);
		float width = 1f / DialogManager.MAX_COLUMNS;
		// Where the carriage and the paper settle for that column and row, the jolt gone.
		void At(int column, int row)
		{
			Host.Run(1);
			Near(column * width - 0.5f, w.carriage.localPosition.x, 1e-3f);
			// Each row scrolls the paper texture offset by -0.0625, so row 2 reads -0.125.
			Near(-row * 0.0625f, w.paper.renderer.material.mainTextureOffset.y, 1e-3f);
			Near(1, w.paper.localScale.z, 1e-3f);
		}
		At(0, 0);
		EventManager.TriggerEvent("typewriter-on-key");
		Host.Step();
		// One step after a key event the paper's z scale has jolted to about 1.05. A return event
		// makes it 1.1.
		Near(1.05f, w.paper.localScale.z, 0.002f);
		// The expected depth of the one sunk key is -0.06 + 0.4/60, about -0.0533.
		Near(-0.06f + 0.4f / 60, Keys(w).Min(k => k.localPosition.z));
		Single(Keys(w), k => k.localPosition.z < 0);
		At(1, 0);
		True(Keys(w).All(k => k.localPosition.z == 0));
		EventManager.TriggerEvent("typewriter-on-return");
		Host.Step();
		Near(1.1f, w.paper.localScale.z, 0.002f);
		At(0, 1);

		// MAX_COLUMNS - 1 more keys move the carriage from column 1 to the last column of row 1.
		for (int i = 1; i < DialogManager.MAX_COLUMNS; i++) EventManager.TriggerEvent("typewriter-on-key");
		At(DialogManager.MAX_COLUMNS - 1, 1);
		float x = w.carriage.localPosition.x;
		// The last column returns the carriage, at most 2 a second.
		EventManager.TriggerEvent("typewriter-on-key");
		Host.Run(0.1f);
		// Within 0.1 s the carriage must have moved back by between 0.1 and 0.2.
		InRange(x - w.carriage.localPosition.x, 0.1f, 0.2f);
		At(0, 2);

		// The console setting is off, so keyboard taps must leave the carriage and paper where
		// they were.
		Host.Tap(KeyCode.V);
		Host.Tap(KeyCode.Return);
		At(0, 2);
		GameSettings.main.console = true;
		Host.Tap(KeyCode.V);
		// With the console on, V types one column and Return starts row 3.
		At(1, 2);
		Host.Tap(KeyCode.Return);
		At(0, 3);
	}

	[Fact]
	public void TheLastKeyTakesAboutOnePressInSeven()
	{
		var w = Typewriter(6);
		var pressed = new int[6];
		// The 0.2 s gap lets every key come back to z 0, so exactly one key sits at -0.06 right
		// after each trigger.
		for (int i = 0; i < 300; i++)
		{
			EventManager.TriggerEvent("typewriter-on-key");
			pressed[Keys(w).Select((k, n) => (k, n)).Single(p => p.k.localPosition.z == -0.06f).n]++;
			Host.Run(0.2f);
		}
		// With 300 presses, one in seven is about 43, and the window 25 to 70 allows for
		// randomness.
		InRange(pressed[5], 25, 70);
		True(pressed.All(n => n > 20), string.Join(",", pressed));
	}

	[Fact]
	public void RoomLightsFlickerDriftAndPulse()
	{
		var f = Add<XanaduFlicker>("Screen", true);
		(f.speed, f.baseAlbedo) = (3, 0.2f);
		var pdp = Add<XanaduPdpLight>("Pdp", true);
		(pdp.rate, pdp.baseEmit) = (2, 0.7f);
		var l = Add<XanaduLighting>("Lighting");
		(l.mainLight, l.lowLightColor, l.highLightColor) = (l.gameObject.AddComponent<Light>(), new Color(0.1f, 0.1f, 0.2f), new Color(1, 0.8f, 0.6f));
		// Both Noise1 tables are built from seed 3. The seed is reset to 3 before Go, so the
		// lighting's own draws repeat the same sequence and its colour can be compared exactly.
		Random.seed = 3;
		Noise1 slow = new Noise1(64), fast = new Noise1(64);
		Random.seed = 3;
		Go();
		var albedo = new List<float>();
		for (int i = 0; i < 240; i++, Host.Step())
		{
			float t = Time.time, phase = t * 2 % 1;
			albedo.Add(f.renderer.material.GetFloat("_Albedo"));
			// Albedo is 0.2 + (0.5 - 0.5·sin 3t)·0.1, which ranges from 0.2 to 0.3. The min and
			// max checks after the loop confirm that range.
			Near(0.2f + (0.5f - 0.5f * Mathf.Sin(t * 3)) * 0.1f, albedo[i]);
			// At rate 2, each 0.5 s period has emission 0.7 in its first half and 0 in its second.
			// The 0.02 margins skip frames near the switch.
			if (phase > 0.02f && phase < 0.48f) Equal(0.7f, pdp.renderer.material.GetFloat("_Emit"));
			if (phase > 0.52f && phase < 0.98f) Equal(0, pdp.renderer.material.GetFloat("_Emit"));
			// The slow noise sets the blend. The fast noise, mapped to -1..1 and scaled by 0.2,
			// adds drift.
			Equal(Color.Lerp(l.lowLightColor, l.highLightColor, slow.Cubic(t * 0.01f) + (fast.Cubic(t * 0.1f) * 2 - 1) * 0.2f), l.mainLight.color);
		}
		Near(0.2f, albedo.Min(), 1e-3f);
		Near(0.3f, albedo.Max(), 1e-3f);
	}

	[Fact]
	public void VectorLinesMeasureTheirLength()
	{
		var go = Obj("Vectors");
		var filter = go.AddComponent<MeshFilter>();
		filter.mesh = new Mesh { vertices = new[] { V(0, 0, 0), V(3, 0, 0), V(3, 4, 0) } };
		go.AddComponent<XanaduVectorLines>();
		Go();
		// u is the running path length, 0, then 3, then 3 + 5 = 7, and v stays at 0.5.
		Equal(new[] { new Vector2(0, 0.5f), new Vector2(3, 0.5f), new Vector2(7, 0.5f) }, filter.mesh.uv);
	}

	XanaduVectorNoise VectorNoise(float level)
	{
		var v = Add<XanaduVectorNoise>("Noise");
		(v.noiseLevel, v.vectorTransform) = (level, Obj("Vectors").transform);
		EventManager.AddEventListener("vector-glitch-peak", () => heard.Add("peak"));
		// The fixed seed makes the peak counts below repeatable.
		Random.seed = 11;
		Go();
		return v;
	}

	[Fact]
	public void VectorDisplayGlitchesInPeaks()
	{
		var v = VectorNoise(0.8f);
		// At level 0.8, two peaks have already fired by the end of Go.
		Equal(2, heard.Count);
		InRange(Host.GlobalFloat("_XanaduBeamNoiseOffsetX"), 0.7f, 1);
		InRange(Host.GlobalFloat("_XanaduBeamNoiseOffsetY"), 0.7f, 1);
		float shake = 0;
		for (int i = 0; i < 200; i++, Host.Step()) shake = Mathf.Max(shake, v.vectorTransform.localPosition.magnitude);
		InRange(heard.Count, 3, 20);
		// The upper bound 0.8·√2, about 1.13, allows the level as an offset on both x and y.
		InRange(shake, 1e-3f, 0.8f * Mathf.Sqrt(2));
	}

	[Theory]
	[InlineData(0f, 2, 2)]
	[InlineData(1f, 60, 200)]
	public void NoiseLevelSetsHowOftenPeaksComeAndTheShake(float level, int least, int most)
	{
		var v = VectorNoise(level);
		for (int i = 0; i < 70; i++, Host.Step())
		{
			// Level 0 must never shake the vectors, and it gives exactly 2 peaks.
			if (level == 0) Equal(Vector3.zero, v.vectorTransform.localPosition);
		}
		InRange(heard.Count, least, most);
	}

	[Fact]
	public void WreckTruckIdlesAndBlinks()
	{
		// A 1/64 s frame lands every listed time exactly on a frame, which lets the checks use a
		// 1e-6 tolerance.
		Host.FrameTime = 1 / 64f;
		var truck = Add<HardTimesWreckTruck>("Truck");
		(truck.body, truck.hazards) = (Obj("Body", truck.gameObject).transform, Obj("Hazards", truck.gameObject).transform);
		truck.hazards.gameObject.AddComponent<MeshRenderer>();
		Go();
		// time, the body's z, the hazards' albedo
		foreach (var (t, z, glow) in new[] { (1 / 16f, 0, -1), (1 / 8f, 0.015f, -1), (1 / 4f, -0.015f, -1), (0.5f, -0.015f, 0.5f), (1, -0.015f, 0), (2, -0.015f, 0), (3, -0.015f, 0), (3.5f, -0.015f, 0.5f), (4, -0.015f, 1), (8, -0.015f, 1) })
		{
			RunTo(t);
			Near(z, truck.body.localPosition.z, 1e-6f);
			if (glow >= 0) Near(glow, truck.hazards.renderer.material.GetFloat("_Albedo"), 1e-6f);
		}
	}

	[Fact]
	public void LineIconsDrawInTheCamerasPasses()
	{
		var cam = Levels.MainCamera();
		cam.gameObject.AddComponent<PrimitiveManager>();
		var antlers = Add<CarringtonAntlersLines>("Antlers", true);
		antlers.transform.position = V(0, 0, 5);
		Add<GasStationLampActionLines>("Lamp").layer = 1;
		var compass = Add<DorvotraIconTestCompass>("Compass");
		(compass.layer, compass.transform.position) = (2, V(0, 0, -5));
		Host.SetMaterialTag(compass.renderer.material, "Queue", "Transparent");
		Go();
		// Each pair is a line colour and count, in antlers, lamp, compass order.
		var all = new[] { (new Color(0.556863f, 0.517647f, 0.470588f), 48), (Color.white, 80), (Color.white, 54) };
		Equal(all, Host.LineDraws);
		// Left of the view, the antlers' box still reaches into it.
		antlers.transform.position = V(cam.ViewportToWorldPoint(V(0, 0.5f, 5)).x - 0.5f, 0, 5);
		Host.Step();
		Equal(all, Host.LineDraws);
		// At z -5 the antlers drop out of the draws, and the other two stay.
		antlers.transform.position = V(0, 0, -5);
		Host.Step();
		Equal(all.Skip(1), Host.LineDraws);
	}

	[Fact]
	public void MagritteCameraSwaysOnX()
	{
		var c = Add<MagritteTestCamera>("Camera");
		c.transform.localPosition = V(5, 2, -3);
		Go();
		foreach (float t in new[] { 0.5f, 1.6f, 4 })
		{
			RunTo(t);
			// x is replaced by sin(Time.time), so the starting x of 5 is ignored while y and z are
			// kept.
			Equal(V(Mathf.Sin(Time.time), 2, -3), c.transform.localPosition);
		}
	}

	[Fact]
	public void TruckRidesTheBumpyRoad()
	{
		var truck = Add<TruckTest>("Truck");
		(truck.spring, truck.damping, truck.timescale) = (0.5f, 0.5f, 1);
		var tires = new[] { V(1, 0, 1), V(-1, 0, 1), V(1, 0, -1), V(-1, 0, -1) }.Select((p, i) =>
		{
			var r = Add<TruckTestBumpyRoad>("Tire" + i);
			(r.transform.position, r.offset, r.magnitude) = (p, i * 0.3f, 0.5f);
			return r;
		}).ToArray();
		(truck.tireFrontLeft, truck.tireFrontRight, truck.tireBackLeft, truck.tireBackRight) = (tires[0].transform, tires[1].transform, tires[2].transform, tires[3].transform);
		Go();
		Equal(256, TruckTestBumpyRoad.noise.samples.Length);
		for (int i = 0; i < 120; i++, Host.Step())
		{
			// Each tire's height is the shared cosine sample at time·0.01 + offset, times the
			// magnitude 0.5. Offsets of 0, 0.3, 0.6 and 0.9 keep the four heights apart.
			foreach (var r in tires) Equal(TruckTestBumpyRoad.noise.Cosine(Time.time * 0.01f + r.offset) * 0.5f, r.transform.position.y);
		}
		True(tires.Select(r => r.transform.position.y).Distinct().Count() == 4);
		// The truck's position must match the average tire height, at x and z 0.
		Near(V(0, tires.Average(r => r.transform.position.y), 0), truck.transform.position);

		// Zeroing every magnitude flattens the road. Within 2 s the spring brings the truck back
		// to the origin and upright.
		foreach (var r in tires) r.magnitude = 0;
		Host.Run(2);
		Near(Vector3.zero, truck.transform.position, 1e-4f);
		Near(Vector3.up, truck.transform.up, 1e-4f);
	}
}
