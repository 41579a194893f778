/*
 * Checks the visual and audio effect components by setting up small scenes and reading material
 * properties, mesh data, shader globals and audio sources after a number of host steps. Private
 * state is read by reflection (Field). Storage() builds a shared scene of sounds, lights and a
 * console for three of the tests. Most tests call Levels.Wake() before stepping, so that the
 * components start with the values set on them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
	/// <summary>
	/// Each call makes a new root object named `name` that holds only that component.
	/// </summary>
	static T Add<T>(string name) where T : Component { return Levels.Root(name).AddComponent<T>(); }

	static T Field<T>(object target, string name)
	{
		// GetField returns null for an unknown name, so a wrong name fails here with a
		// NullReferenceException.
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>
	/// The output and the input share one property type; a null `input` leaves the driver to read
	/// from its own renderer (see the "Own" case below).
	/// </summary>
	static RendererDriver Driver(GameObject go, RendererDriverPropertyType type, string property, GameObject input, string inputProperty)
	{
		go.AddComponent<MeshRenderer>();
		RendererDriver driver = go.AddComponent<RendererDriver>();
		driver.propertyType = type;
		driver.propertyName = property;
		driver.input.gameObject = input;
		driver.input.propertyType = type;
		driver.input.propertyName = inputProperty;
		return driver;
	}

	[Fact]
	public void RendererDriversPassVisibilityAndPropertiesDown()
	{
		MeshRenderer source = Add<MeshRenderer>("Source");
		source.material.SetFloat("_Fade", 0.25f);
		source.enabled = false;
		// The children start before their parents.
		GameObject driver = Levels.Root("Driver"), own = Levels.Root("Own");
		// The chain is Source._Fade → Driver._Glow → Child._Alpha, so the child should end up with
		// the source's 0.25.
		RendererDriver child = Driver(Levels.Root("Child"), RendererDriverPropertyType.Float, "_Alpha", driver, "_Glow");
		RendererDriver ownChild = Driver(Levels.Root("OwnChild"), RendererDriverPropertyType.Color, "_Color", own, "_Tint");
		Driver(driver, RendererDriverPropertyType.Float, "_Glow", source.gameObject, "_Fade");
		// With no input object, Own is expected to pass its own red _Tint on to OwnChild's _Color.
		Driver(own, RendererDriverPropertyType.Color, "_Tint", null, "").renderer.material.SetColor("_Tint", Color.red);
		Levels.Wake();
		Host.Step();
		// A hidden source hides the whole chain.
		Assert.False(driver.renderer.enabled || child.renderer.enabled);
		Assert.Equal(0.25f, driver.renderer.material.GetFloat("_Glow"));
		Assert.Equal(0.25f, child.renderer.material.GetFloat("_Alpha"));
		Assert.Equal(Color.red, ownChild.renderer.material.GetColor("_Color"));
		// Turning the source on shows the child, while hiding Own hides OwnChild on its own.
		source.enabled = true;
		own.renderer.enabled = false;
		Host.Step();
		Assert.True(child.renderer.enabled);
		Assert.False(ownChild.renderer.enabled);
	}

	/// <summary>
	/// Checks that a burst of particles falls under acceleration, keeps its trailing end point,
	/// dies, and is replaced with new particles.
	/// </summary>
	[Fact]
	public void LineParticlesBurstMoveAndExpire()
	{
		LineParticleSystem system = Add<MeshRenderer>("Particles").gameObject.AddComponent<LineParticleSystem>();
		system.gameObject.AddComponent<TestParticleEmitter>();
		system.particleCount = 5;
		system.acceleration = new Vector3(0, 2, 0);
		system.maxPositionRandom = new Vector3(1, 0, 0);
		system.particleLength = 0.5f;
		system.transform.position = new Vector3(3, 5, 0);
		Levels.Wake();
		Host.Step(30);
		List<LineParticle> particles = Field<List<LineParticle>>(system, "particles");
		Assert.Equal(5, particles.Count);
		// Adding acceleration 2 to the velocity and then the velocity to the position over 30
		// frames gives 2·dt²·(1 + … + 30) = dt²·30·31.
		float dt = Host.FrameTime, y = dt * dt * 30 * 31;
		LineParticle p = particles[0];
		Assert.Equal(y, p.position.y, 4);
		// The end point sits one frame's movement back, plus particleLength 0.5 below.
		Assert.Equal(y - p.velocity.y * dt - 0.5f, p.endPoint.y, 4);
		Assert.Equal(y, system.GetMaxPoint().y, 4);
		Host.Run(0.6f);
		// Once the particles expire, GetMaxPoint returns zero.
		Assert.Equal(Vector3.zero, system.GetMaxPoint());
		Host.Run(2f);
		// Later the list holds new particle objects, all of them active again.
		Assert.NotSame(particles[0], p);
		Assert.True(particles.All(q => q.active) && system.GetMaxPoint().y > 0);
	}

	/// <summary>
	/// Checks that the emitter stacks six rain sheets in depth, builds their line meshes and
	/// scrolls each with its own offset.
	/// </summary>
	[Fact]
	public void RainSheetsStackLayersAndFall()
	{
		RainEmitter emitter = Add<RainEmitter>("Rain");
		emitter.layers = 2;
		emitter.layerDepth = 3;
		emitter.speed = 2;
		RainSheet template = Add<RainSheet>("RainSheet");
		template.particleCount = 4;
		template.particleExtents = new Vector3(1, 2, 1);
		template.particleVector = new Vector3(0, -0.5f, 0);
		emitter.rainSheet = template.gameObject;
		Levels.Wake();
		Host.Step();
		Assert.Equal(6, emitter.transform.childCount);
		Transform sheet5 = emitter.transform.Find("RainSheet5");
		Assert.Equal(3, sheet5.localPosition.z);
		Vector3[] v = sheet5.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(8, v.Length);
		// The 4 particles give 8 vertices, and each second vertex of a pair lies one
		// particleVector from the first.
		Assert.Equal(new Vector3(0, -0.5f, 0), v[3] - v[2]);
		Assert.True(Mathf.Abs(v[2].y) <= 2);
		Host.Run(1);
		for (int c = 0; c < 6; c++)
		{
			// For example, at t = 1 the first sheet (c = 0) gives Repeat(-2, 12) - 4 = 10 - 4 = 6.
			Assert.Equal(Mathf.Repeat(-(Time.time * 2 + 8 * c), 12) - 4, emitter.sheets[c].transform.localPosition.y, 4);
		}
	}

	/// <summary>
	/// Checks that the trail redraws its last four poses with a fade that falls off as the square
	/// of their age.
	/// </summary>
	[Fact]
	public void MeshTrailDrawsItsPastPosesFading()
	{
		GameObject go = Levels.Root("Trail");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material.SetFloat("_Fade", 0.8f);
		MeshTrail trail = go.AddComponent<MeshTrail>();
		trail.frameCount = 4;
		trail.timeStep = 1f / 30f;
		trail.fadeMultiplier = 0.5f;
		trail.fadePropertyName = "_Fade";
		go.AddComponent<MeshTrailTestSpin>().eulerSpin = new Vector3(0, 90, 0);
		Levels.Wake();
		Host.Step(5);
		var draws = Host.MeshDraws;
		Assert.Equal(4, draws.Count);
		// At 90°/s and a timeStep of 1/30 s, poses differ by 3°.
		float[] angles = { 6, 3, 0, 0 };
		for (int i = 0; i < 4; i++)
		{
			// For i = 1 this gives 0.8 · 0.5 · 0.75² = 0.225, and for i = 3 it gives 0.8 · 0.5 ·
			// 0.0625 = 0.025.
			Assert.Equal(0.8f * 0.5f * (1 - i / 4f) * (1 - i / 4f), draws[i].floats["_Fade"], 5);
			Assert.Equal(1, draws[i].floats["_MeshTrail"]);
			Vector3 expected = Quaternion.Euler(0, angles[i], 0) * Vector3.forward;
			Assert.True(Vector3.Distance(expected, draws[i].matrix.MultiplyVector(Vector3.forward)) < 1e-4f);
		}
	}

	/// <summary>
	/// Builds a unit cube, checks the extruded shadow mesh, then checks that an open mesh gives
	/// null.
	/// </summary>
	[Fact]
	public void ShadowMeshesCloseEveryEdgeOrRefuse()
	{
		Vector3[] corners = new Vector3[8];
		// The bits of i give x, y and z, so 6 (binary 110) is (0, 1, 1).
		for (int i = 0; i < 8; i++) corners[i] = new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1);
		int[] faces = { 0, 2, 6, 4, 1, 5, 7, 3, 0, 4, 5, 1, 2, 3, 7, 6, 0, 1, 3, 2, 4, 6, 7, 5 };
		List<int> triangles = new List<int>();
		// Each group of four indices is one quad, split into two triangles, which makes 12
		// triangles for the cube.
		for (int f = 0; f < 24; f += 4) triangles.AddRange(new[] { faces[f], faces[f + 1], faces[f + 2], faces[f], faces[f + 2], faces[f + 3] });
		Mesh cube = new Mesh { vertices = corners, triangles = triangles.ToArray() };
		Mesh shadow = ShadowMeshCreator.CalculateShadowMesh(cube, 0.5f);
		Assert.Equal(36, shadow.vertexCount);
		Assert.Equal(48 * 3, shadow.triangles.Length);
		Assert.Equal(1, Mathf.Abs(shadow.normals[0].x));
		// A push of 0.5 widens the 1-unit cube's bounds to 1.5 on every axis.
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), shadow.bounds.size);
		// Keeping 30 indices (10 triangles) leaves two triangles out and opens edges.
		cube.triangles = triangles.Take(30).ToArray();
		Assert.Null(ShadowMeshCreator.CalculateShadowMesh(cube, 0.5f));
	}

	/// <summary>
	/// Checks that a damped spring pulls position and up toward a spinning target and turns forward
	/// toward it.
	/// </summary>
	[Fact]
	public void SpringsPullTowardTheSpinningTarget()
	{
		Transform target = Add<SpringTest>("Target").transform;
		HookeConstraint spring = Add<HookeConstraint>("Follower");
		spring.target = target;
		spring.transform.position = new Vector3(2, 0, 0);
		spring.constrainPosition = spring.constrainUp = true;
		spring.positionSpring = spring.upSpring = Vector3.one * 0.1f;
		spring.positionDamping = spring.upDamping = Vector3.one * 0.9f;
		spring.timeScale = 0.5f;
		spring.transform.rotation = Quaternion.Euler(0, 0, 90);
		HookeConstraint turner = Add<HookeConstraint>("Turner");
		turner.target = target;
		turner.constrainForward = true;
		turner.forwardSpring = Vector3.one * 0.2f;
		turner.forwardDamping = Vector3.one * 0.5f;
		turner.transform.forward = Vector3.right;
		Levels.Wake();
		Host.Step(2);
		// The first two steps move the follower only 0.0475 units toward the origin.
		Assert.Equal(1.9525f, spring.transform.position.x, 5);
		Host.Run(5);
		Assert.True(spring.transform.position.magnitude < 0.01f);
		Assert.True(Vector3.Angle(spring.transform.up, Vector3.up) < 1);
		Assert.True(Vector3.Angle(turner.transform.forward, target.forward) < 15);
	}

	[Fact]
	public void GUITextFlickersAndJitters()
	{
		GUIText text = Add<GUIText>("Signal");
		text.material.SetColor("_Color", Color.red);
		text.gameObject.AddComponent<GUITextFlicker>();
		text.gameObject.AddComponent<GUITextSignal>();
		// With a frame time of 1/32 s the flicker and the jitter cycle through four fixed values,
		// checked frame by frame.
		Host.FrameTime = 1f / 32f;
		Levels.Wake();
		float[] alpha = { 0.875f, 1, 0.875f, 0.75f }, x = { 0.0005f, 0.001f, 0.0005f, 0 };
		for (int i = 0; i < 4; i++)
		{
			Host.Step();
			Assert.Equal(new Color(1, 0, 0, alpha[i]), text.material.GetColor("_Color"));
			Assert.Equal(x[i], text.transform.localPosition.x, 6);
		}
	}

	/// <summary>
	/// Checks the shader globals: hypnosis intensity and time over two seconds, and an obsolete
	/// colour that uses cosine or cubic noise by quality.
	/// </summary>
	[Fact]
	public void HypnosisAndObsoleteSetShaderGlobals()
	{
		Add<HypnosisText>("Hypnosis").intensity = 2;
		ObsoleteManager obsolete = Add<ObsoleteManager>("Obsolete");
		obsolete.scale = 2;
		Levels.Wake();
		Host.Run(0.5f);
		Assert.Equal(2, Host.GlobalFloat("_HypnosisTextIntensity"), 3);
		Host.Run(1);
		Assert.Equal(1, Host.GlobalFloat("_HypnosisTextIntensity"), 3);
		Host.Run(0.5f);
		Assert.Equal(12, Host.GlobalFloat("_HypnosisTextTime"), 1);
		Noise1[] n = { Field<Noise1>(obsolete, "r"), Field<Noise1>(obsolete, "g"), Field<Noise1>(obsolete, "b") };
		float t = Time.time * 2;
		// The colour samples each channel's noise at time times scale (2).
		Assert.Equal(new Color(n[0].Cosine(t), n[1].Cosine(t), n[2].Cosine(t), 1), Host.GlobalColor("_Obsolete"));
		// High quality switches the sampling from Cosine to Cubic.
		obsolete.highQuality = true;
		Host.Step();
		t = Time.time * 2;
		Assert.Equal(new Color(n[0].Cubic(t), n[1].Cubic(t), n[2].Cubic(t), 1), Host.GlobalColor("_Obsolete"));
	}

	// The storage scene: its audio, its lights and the console with its shortcuts.
	StorageLighting Storage()
	{
		// Builds the scene in a fixed order, then wakes it and takes one step before returning the
		// lighting.
		Levels.MainCamera();
		Add<AudioManager>("_AudioManager");
		LocalSound organ = Add<LocalSound>("Organ");
		organ.tags.Add("organ");
		organ.audio.clip = Host.CreateAudioClip("organ", 60);
		organ.audio.volume = 0.7f;
		StorageAudio audio = Add<StorageAudio>("StorageAudio");
		audio.lightHum = Host.CreateAudioClip("hum");
		audio.lightSwitchOffSound = Host.CreateAudioClip("click");
		audio.organPlayer = organ;
		StorageLighting lighting = Add<StorageLighting>("StorageLighting");
		// The three lights are children, so Lit reads them in this order.
		for (int i = 0; i < 3; i++) new GameObject("Light" + i).AddComponent<Light>().transform.parent = lighting.transform;
		Add<DeveloperConsole>("_Console").gameObject.AddComponent<StorageConsoleShortcuts>();
		Levels.Wake();
		Host.Step();
		return lighting;
	}

	static AudioSource Playing(string clip)
	{
		// Takes the last playing source with that clip name; LINQ's Last throws if none matches.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Last(s => s.clip != null && s.clip.name == clip && s.isPlaying);
	}

	static string Lit(StorageLighting lighting)
	{
		// One character per child light, "1" for on; "001" means only the third is on.
		return string.Concat(lighting.GetComponentsInChildren<Light>().Select(l => l.enabled ? "1" : "0"));
	}

	/// <summary>
	/// Checks that the storage events drive the light hum, the switch-off click, the lights and the
	/// organ fades in step.
	/// </summary>
	[Fact]
	public void StorageSoundsAndLightsFollowTheSceneEvents()
	{
		StorageLighting lighting = Storage();
		AudioSource hum = Playing("hum"), organ = GameObject.Find("Organ").audio;
		Assert.True(hum.loop);
		Assert.Equal(0.05f, hum.volume);
		// Two switch-offs leave only the last light on, and each plays the click at volume 0.09
		// and pitch 0.5.
		EventManager.TriggerEvent("switch-off-single-light");
		EventManager.TriggerEvent("switch-off-single-light");
		AudioSource click = Playing("click");
		Assert.Equal(0.09f, click.volume, 5);
		Assert.Equal(0.5f, click.pitch);
		Assert.Equal("001", Lit(lighting));
		EventManager.TriggerEvent("lights-off");
		Assert.Equal("000", Lit(lighting));
		// With the lights off the hum is silent; turning them back on restores 0.05.
		Assert.Equal(0, hum.volume);
		EventManager.TriggerEvent("lights-on");
		Assert.Equal("111", Lit(lighting));
		Assert.Equal(0.05f, hum.volume);
		EventManager.TriggerEvent("play-organ");
		Host.Run(4);
		Assert.True(organ.isPlaying);
		Assert.Equal(0.7f, organ.volume);
		// Four seconds into the organ the hum has halved to 0.025, and by about 8 seconds it is
		// silent.
		Assert.Equal(0.025f, hum.volume, 3);
		Host.Run(4.1f);
		Assert.Equal(0, hum.volume);
		EventManager.TriggerEvent("shannon-come-back");
		Host.Run(8.1f);
		Assert.Equal(0.05f, hum.volume, 3);
		// "shannon-come-back" brings the hum back to 0.05 and halves the organ to 0.35 within 8
		// seconds.
		Assert.Equal(0.35f, organ.volume, 2);
	}

	/// <summary>
	/// Checks that pooled sources are reused without their old tags, that fades act only on their
	/// own tag, and that pause and unpause resume the looping sounds.
	/// </summary>
	[Fact]
	public void PooledSoundsKeepTheirOwnTagsAndPauses()
	{
		Storage();
		PlayingSound a = AudioManager.PlayClip(Host.CreateAudioClip("a"), false, 0.5f), b = AudioManager.PlayClip(Host.CreateAudioClip("b"), true, 0.5f);
		a.tags.Add("a");
		b.tags.Add("b");
		Host.Run(1.5f);
		PlayingSound c = AudioManager.PlayClip(Host.CreateAudioClip("c"), true, 0.5f);
		// c is expected to take over a's audio source.
		Assert.Same(a.source, c.source);
		AudioManager.FadeTagToTarget("b", 0.1f, 0.2f, true);
		AudioManager.FadeOutTag("a", 0.1f);
		Host.Run(0.5f);
		// b keeps 0.5 because fading "a" doesn't reach a source now playing c, while c, the reused
		// source, lands on the 0.2 target.
		Assert.Equal(new[] { 0.5f, 0.2f }, new[] { b.Volume, c.Volume });
		EventManager.TriggerEvent("pause");
		AudioManager.PlayClip(Host.CreateAudioClip("d"), false, 1);
		EventManager.TriggerEvent("unpause");
		// A clip played while paused doesn't take b's or c's sources.
		Assert.True(b.source.isPlaying && c.source.isPlaying);
		Assert.Equal("bc", b.source.clip.name + c.source.clip.name);
	}

	/// <summary>
	/// Checks that a typed "LightsOff" alone changes nothing, that "~LightsOff" turns the lights
	/// off, and that "LightsOn" turns them back on.
	/// </summary>
	[Fact]
	public void ConsoleAliasesSwitchTheStorageLights()
	{
		StorageLighting lighting = Storage();
		Host.Type("LightsOff\n");
		Host.Step();
		Assert.Equal("111", Lit(lighting));
		Host.Type("~LightsOff\n");
		Host.Step();
		Assert.Equal("000", Lit(lighting));
		Host.Type("LightsOn\n");
		Host.Step();
		Assert.Equal("111", Lit(lighting));
	}

	/// <summary>
	/// The help label is drawn in blue only while showingText is set.
	/// </summary>
	[Fact]
	public void ExampleSceneShowsItsHelpWhileShowingText()
	{
		Levels.MainCamera();
		ExampleScene scene = Add<ExampleScene>("Example");
		Levels.Wake();
		Host.Step();
		Assert.Contains(Host.Drawn, d => d.kind == "label" && d.text.StartsWith("Hit ~ to show/hide the console.") && d.color == Color.blue);
		scene.showingText = false;
		Host.Step();
		Assert.Empty(Host.Drawn);
	}

	/// <summary>
	/// Checks that a MIDI control-change message scales the test cube and marks its controller
	/// active.
	/// </summary>
	[Fact]
	public void MidiControllerScalesTheTestObject()
	{
		MidiControl midi = Add<MidiControl>("MIDI");
		MidiControlTest test = Add<MidiControlTest>("Cube");
		Transform cube = test.obj = test.transform;
		Levels.Wake();
		Host.Step();
		Assert.Equal(Vector3.one, cube.localScale);
		Assert.False(midi.cc[0].active);
		// 0xB0 is a MIDI control-change status on channel 1; here controller 0 is at its top
		// value, 127.
		midi.OnMidiMessage(0xB0, 0, 127);
		Host.Step();
		Assert.Equal(Vector3.one * 5, cube.localScale);
		Assert.True(MidiControl.main.cc[0].active);
	}

	/// <summary>
	/// Checks that tapping X records a headset reset at that frame's time.
	/// </summary>
	[Fact]
	public void XRecentresTheHeadset()
	{
		Add<RiftCorrectionShortcuts>("Rift");
		Levels.Wake();
		Host.Run(1);
		Assert.NotEqual(Time.time, OVRDevice.LastResetTime(0));
		Host.Tap(KeyCode.X);
		Assert.Equal(Time.time, OVRDevice.LastResetTime(0));
	}
}
