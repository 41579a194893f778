/*
 * Tests of the overworld map. Map builds the scene: a top-down camera that follows a nav-mesh
 * truck, a Marker the truck follows, and a roadmap whose ground trigger holds a small nav-mesh
 * quad. Go wakes the scene and steps twice before adding listeners, so heard records only events
 * fired after start-up. Tests drive through mouse positions in viewport space, the truck's
 * position, and triggered events with time run after them. They then check the destination, the
 * camera, labels, audio volumes and saved game variables.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OverworldTests : GameTest
{
	/// <summary>
	/// These four fields are set by Map, which every test calls first.
	/// </summary>
	GameStateManager state;
	Camera cam;
	NavMeshAgent truck;
	GameObject map;
	readonly List<string> heard = new List<string>();

	/// <summary>
	/// A point on the ground plane, with y at 0.
	/// </summary>
	static Vector3 V(float x, float z) => new Vector3(x, 0, z);

	static GameObject Obj(string name, Vector3 at, GameObject parent = null)
	{
		// Objects with no parent are made through Levels.Root; children are plain GameObjects, and
		// parent?.transform leaves a root's parent null.
		GameObject go = parent ? new GameObject(name) : Levels.Root(name);
		go.transform.parent = parent?.transform;
		go.transform.position = at;
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, Vector3.zero, parent).AddComponent<T>();

	/// <summary>
	/// A flat quad at y 0, from x0 to x1 and z0 to z1, made of two triangles.
	/// </summary>
	static Mesh Quad(float x0, float x1, float z0, float z1)
	{
		Mesh m = new Mesh();
		m.vertices = new[] { V(x0, z0), V(x1, z0), V(x1, z1), V(x0, z1) };
		m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		return m;
	}

	// The overworld, its variables set first: managers, a camera over the truck, its marker, the map and its ground.
	void Map(params string[] vars)
	{
		state = GameState();
		// The arguments are read as key, value pairs: Map("odometer", "3") sets odometer to "3".
		// An odd count would read past the end of the array.
		for (int i = 0; i < vars.Length; i += 2) state.SetGameVar(vars[i], vars[i + 1]);
		cam = Levels.FadingCamera().camera;
		// Ten units up and looking straight down, the camera maps ground points to viewport points
		// for At.
		cam.transform.position = new Vector3(0, 10, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Levels.SceneManagers();
		Add<InputManager>("_InputManager");
		Add<Cursor>("Cursor");
		truck = Add<NavMeshAgent>("Truck");
		truck.tag = "Player";
		// The truck, the marker and the roads sit on layer 2, Unity's built-in Ignore Raycast
		// layer.
		truck.gameObject.layer = 2;
		truck.gameObject.AddComponent<BoxCollider>();
		truck.gameObject.AddComponent<OverworldTruck>();
		OverworldRoadmapCameraControl follow = cam.gameObject.AddComponent<OverworldRoadmapCameraControl>();
		follow.target = truck.transform;
		follow.agent = truck;
		follow.smoothTime = 0.2f;
		GameObject m = Obj("Marker", Vector3.zero);
		m.layer = 2;
		m.AddComponent<SphereCollider>().isTrigger = true;
		Host.AddAnimationState(m.AddComponent<Animation>(), "Marker", 1);
		Host.AddAnimationState(m.animation, "MarkerHit", 1);
		Add<MeshRenderer>("Ring", m);
		Obj("StakeHalo", Vector3.zero, m);
		m.AddComponent<Marker>().follower = truck;
		map = Obj("Roadmap", Vector3.zero);
		map.AddComponent<OverworldRoadmap>();
		OverworldTrigger ground = Add<OverworldTrigger>("Ground", map);
		// The ground box is 60 by 60 and has no height.
		ground.gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 0, 60);
		ground.agent = truck;
		// The nav-mesh object is placed at x 1, so its 0..5 quad lies over x 1..6 and z 0..5;
		// ClickToDrive relies on that square.
		ground.navMeshObject = Obj("NavMesh", V(1, 0), map);
		ground.navMeshObject.AddComponent<MeshFilter>().sharedMesh = Quad(0, 5, 0, 5);
	}

	void Go(params string[] listen)
	{
		Levels.Wake();
		Host.Step(2);
		// Listeners are added only after the wake steps, so events fired while the scene starts
		// are not recorded.
		foreach (string n in listen) EventManager.AddEventListener(n, () => heard.Add(n));
	}

	GameObject Road(string name, float x0, float x1, OverworldBackgroundSound sound)
	{
		OverworldRoadTitleTrigger r = Add<OverworldRoadTitleTrigger>(name, map);
		r.backgroundSound = sound;
		r.gameObject.layer = 2;
		// The road's mesh runs from x0 to x1 and spans z -1 to 1; TheMapAndItsRoadNames checks a
		// collider built from it.
		r.gameObject.AddComponent<MeshFilter>().sharedMesh = Quad(x0, x1, -1, 1);
		r.gameObject.AddComponent<MeshRenderer>();
		return r.gameObject;
	}

	// The cursor stays in screen space on the map: the mouse goes to that viewport point.
	static void Mouse(Vector3 v) { Host.MoveMouse(v.x * Screen.width, v.y * Screen.height); Host.Step(2); }

	static void Click(Vector3 v, int hold = 1)
	{
		Mouse(v);
		Host.MouseDown();
		Host.Step(hold);
		Host.MouseUp();
		Host.Step();
	}

	/// <summary>
	/// The viewport point of a ground point, which Mouse and Click take.
	/// </summary>
	Vector3 At(float x, float z) => cam.WorldToViewportPoint(V(x, z));

	/// <summary>
	/// Moves the truck to x on the z 0 line and steps three times so road and place triggers can
	/// react.
	/// </summary>
	void Put(float x) { truck.transform.position = V(x, 0); Host.Step(3); }

	static AudioClip[] Clips(int n) => Enumerable.Range(0, n).Select(i => Host.CreateAudioClip("c" + i)).ToArray();

	/// <summary>
	/// The last AudioSource found with that clip, or null when there is none.
	/// </summary>
	static AudioSource Src(AudioClip c) => Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().LastOrDefault(a => a.clip == c);

	// Each loop's volume in hundredths, "-" when it is not playing.
	static string Volumes(AudioClip[] c) => string.Join(" ", c.Select(x => Src(x) && Src(x).isPlaying ? ((int)System.Math.Round(Src(x).volume * 100)).ToString() : "-"));

	static void Fire(string e, float run) { EventManager.TriggerEvent(e); Host.Run(run); }

	/// <summary>
	/// Loads or creates the save game first, then reads the key through the same state manager.
	/// </summary>
	string Saved(string key)
	{
		SaveGame.LoadOrCreateSaveGame();
		return Var(key);
	}

	string Var(string key) => state.GetGameVar(key).ToString();

	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
	{
		// The message names both vectors, so a failure shows how far off the value was.
		Assert.True(Vector3.Distance(expected, actual) < within, expected + " is not " + actual);
	}

	[Fact]
	public void ClickToDrive()
	{
		Map();
		// The band from x 7 to 13 cannot be walked.
		Host.SetUnwalkable(new Bounds(V(10, 0), new Vector3(6, 2, 60)));
		Go();
		Click(At(4, 2));
		Near(V(4, 2), truck.destination);
		Near(V(4, 2), Marker.main.transform.position);
		// In one step the truck is expected to turn 35 degrees toward the new destination.
		float spin = truck.transform.localEulerAngles.y;
		Host.Step();
		Assert.Equal(35, Mathf.DeltaAngle(spin, truck.transform.localEulerAngles.y), 1);
		Host.Run(1);
		Assert.True(cam.transform.right.z < -0.05f);
		Host.Run(3);
		// After four seconds the camera has caught up and sits 10 above the destination.
		Near(new Vector3(4, 10, 2), cam.transform.position);

		// Off the walkable area it goes to the nearest vertex of the nav mesh.
		Click(At(8, 1));
		// (8, 1) lies off the nav mesh at x 1..6 and z 0..5, and the nearest vertex is (6, 0).
		Near(V(6, 0), truck.destination);

		// With actors locked and the marker locked, a click does not change the destination.
		EventManager.TriggerEvent("actor-lock");
		Marker.main.Lock();
		Click(At(2, -2));
		Near(V(6, 0), truck.destination);
	}

	[Fact]
	public void LeaveTheMapForAPlace()
	{
		Map("odometer", "3");
		Levels.RegisterAll();
		OverworldLoadSceneAction enter = Add<OverworldLoadSceneAction>("Diner");
		enter.gameObject.AddComponent<Actor>();
		enter.action = "enter";
		enter.movePlayer = enter.showTitles = false;
		enter.destinationSceneName = "Hotmk";
		Go();
		// The marker is dropped ahead of the scene load, and two seconds are run, so the truck is
		// driving when the actor is triggered.
		Marker.main.Drop(V(5, 0));
		Host.Run(2);
		enter.GetComponent<Actor>().Trigger("enter");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Hotmk", 4));
		// The loaded save is expected to hold the new odometer, the destination scene and the
		// scene number.
		Assert.Equal("9", Saved("odometer"));
		Assert.Equal("Hotmk", Saved("current-scene-name"));
		Assert.Equal("2", Saved("scene-number"));
	}

	[Fact]
	public void ArriveAtTheSavedPlace()
	{
		Map("overworld-location", "bait-shop");
		OverworldLocationList list = Add<OverworldLocationList>("Locations");
		list.truck = truck.transform;
		list.locations.Add(new OverworldLocation { name = "gas-station", transform = Obj("A", V(1, 1)).transform });
		list.locations.Add(new OverworldLocation { name = "bait-shop", transform = Obj("B", V(5, -3)).transform });
		Go();
		// On wake, the location named by overworld-location places the truck, the marker and the
		// camera above it.
		Near(V(5, -3), truck.transform.position);
		Near(V(5, -3), Marker.main.transform.position);
		Near(new Vector3(5, 10, -3), cam.transform.position);
	}

	[Fact]
	public void TheMapAndItsRoadNames()
	{
		Map();
		GameObject main = Road("Collider_Main_St", -1, 5, OverworldBackgroundSound.BusyHighway);
		Road("Collider_Route_Zero", 3, 9, OverworldBackgroundSound.CountryRoad);
		OverworldLabel label = Add<OverworldLabel>("Label");
		label.labelText = label.gameObject.AddComponent<GUIText>();
		label.labelBox = Obj("Box", Vector3.zero, label.gameObject).transform;
		OverworldRoadmapTitleDisplay display = Add<OverworldRoadmapTitleDisplay>("Title");
		display.textRenderer = Levels.Text(Obj("Text", Vector3.zero));
		display.backdrop = Obj("Backdrop", Vector3.zero).transform;
		Go("overworld-busy-highway", "overworld-country-road");
		Assert.Equal(MouseCursorState.GameCursor, InputManager.main.CurrentMouseState.CursorState);
		Assert.Equal(MouseCursorState.GameCursor, PauseMenu.main.defaultCursorState);
		MeshCollider c = main.GetComponent<MeshCollider>();
		// Each road gets a trigger MeshCollider that shares its MeshFilter's mesh, and its
		// renderer is turned off.
		Assert.True(c.isTrigger && c.sharedMesh == main.GetComponent<MeshFilter>().sharedMesh && !main.renderer.enabled);
		// The collider's bounds come from Quad(-1, 5, -1, 1): 6 wide in x and 2 in z.
		Assert.Equal(new Vector3(6, 0, 2), c.bounds.size);

		// Each entry is the label after Put, followed by the count of distinct road events heard.
		// At x 0 only Main St is under the truck; at 4 the roads overlap and the label stays MAIN
		// ST while the country road is also heard; at 7 it is Route Zero; at 12, off both roads,
		// the label is unchanged; back at 0 it is Main St.
		string[] shown = new[] { 0f, 4, 7, 12, 0 }.Select(x => { Put(x); return label.labelText.text + heard.Distinct().Count(); }).ToArray();
		Assert.Equal(new[] { "MAIN ST1", "MAIN ST2", "ROUTE ZERO2", "ROUTE ZERO2", "MAIN ST2" }, shown);
		Assert.Equal("overworld-busy-highway", heard[0]);

		// Popping "a" while "Route 9" is still pushed shows "ROUTE 9", and a later push shows "A",
		// so titles are shown in capitals.
		display.PushTitle("a");
		display.PushTitle("Route 9");
		display.PopTitle("a");
		display.PopTitle("Route 9");
		Assert.Equal("ROUTE 9", display.textRenderer.layers[0].guiText.text);
		display.PushTitle("a");
		Assert.Equal("A", display.textRenderer.layers[0].guiText.text);
	}

	[Fact]
	public void RoadAndEngineSound()
	{
		Map();
		OverworldSounds sounds = Add<OverworldSounds>("Sounds");
		AudioClip[] c = Clips(4);
		sounds.busyHighwaySound = c[0];
		sounds.countryRoadSound = c[1];
		sounds.engineDrivingSound = c[2];
		sounds.engineIdleSound = c[3];
		truck.speed = 0.5f;
		Go();
		Fire("restore-road-sounds", 6);
		// Volumes are listed in the order busy highway, country road, engine driving, engine idle.
		// With the truck standing, the highway plays at full volume and the idle engine at 0.12.
		Assert.Equal("100 0 0 12", Volumes(c));
		// Faded out, a road change keeps both roads silent; restored, the last road comes back.
		EventManager.TriggerEvent("fade-out-road-sounds");
		Fire("overworld-country-road", 6);
		Assert.Equal("0 0 0 0", Volumes(c));
		Fire("restore-road-sounds", 0);
		Marker.main.Drop(V(10, 0));
		Host.Run(6);
		// Driving on the country road gives 100 for the road, with the driving engine near 0.035
		// at pitch 0.5, the truck's speed.
		Assert.Equal("0 100 4 5", Volumes(c));
		Assert.Equal(0.035f, Src(c[2]).volume, 3);
		Assert.Equal(0.5f, Src(c[2]).pitch, 3);
	}

	[Fact]
	public void SoundsOfPlaces()
	{
		Map();
		OverworldBaitShopSounds bait = Add<OverworldBaitShopSounds>("Places");
		GameObject o = bait.gameObject;
		AudioClip[] c = Clips(7);
		bait.tankSound = c[0];
		bait.flashbackBirdSound = c[1];
		bait.radioSound = c[2];
		OverworldChurchSounds church = o.AddComponent<OverworldChurchSounds>();
		church.chorusLoop = c[3];
		church.chorusTapeLoop = c[4];
		o.AddComponent<OverworldGuitarPlayerSounds>().guitarLoop = c[5];
		o.AddComponent<OverworldMuseumSounds>().museumAmbience = c[6];
		Go("fade-out-road-sounds", "restore-road-sounds");
		// Fires an event, runs time, then compares every clip's volume in hundredths with the
		// wanted string.
		System.Action<string, float, string> at = (e, t, want) => { Fire(e, t); Assert.Equal(want, Volumes(c)); };
		at("bait-shop-start", 0, "0 0 0 - - - -");
		at("bait-shop-inside", 3, "10 0 0 - - - -");
		at("bait-shop-approach-tanks", 3, "25 0 0 - - - -");
		at("bait-shop-flashback", 2.9f, "0 0 0 - - - -");
		at("bait-shop-radio-on", 20, "0 10 10 - - - -");
		at("bait-shop-outside", 3, "0 10 0 - - - -");
		state.SetGameVar("asked-bait-shop-cashier-about-basketball", "true");
		// With the basketball question asked, the flashback's end brings the bird loop back at
		// 0.05 and leaves the radio on.
		at("bait-shop-flashback-end", 3, "0 5 10 - - - -");
		at("bait-shop-end", 0, "- - - - - - -");
		at("play-church-sound", 20, "- - - 40 0 - -");
		at("church-crossfade-to-tape", 20, "- - - 10 20 - -");
		at("church-stop-tape", 3, "- - - 0 20 - -");
		// After the tape stops, its loop is expected to keep playing with pitch near 0.
		Assert.Equal(0, Src(c[4]).pitch, 2);
		at("end-church-scene", 0, "- - - - - - -");
		at("play-guitar-sound", 8, "- - - - - 40 -");
		Assert.Equal(0.7f, Src(c[5]).pitch);
		at("play-museum-sound", 8, "- - - - - 40 100");
		// A second play-museum-sound leaves both loops as they were.
		at("play-museum-sound", 0, "- - - - - 40 100");
		at("fade-out-guitar-sound", 4, "- - - - - - 100");
		at("fade-out-museum-sound", 4, "- - - - - - -");
		// Six road events are heard, in the order the bait-shop and church scenes send them.
		Assert.Equal("fade-out restore restore fade-out fade-out restore", string.Join(" ", heard).Replace("-road-sounds", ""));
	}

	[Fact]
	public void DiscoverAPlace()
	{
		Map("overworld-visited-airplane", "true");
		OverworldDiscoverableLocationIcon place = Add<OverworldDiscoverableLocationIcon>("Icon");
		place.transform.position = V(20, 0);
		place.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		place.gameObject.AddComponent<MeshRenderer>();
		Add<MeshRenderer>("Pin", place.gameObject);
		place.discoverableCondition = "shannon-companion";
		place.discoveredCondition = "overworld-visited-airplane";
		place.triggeredActor = Add<Actor>("Airplane");
		place.triggeredActor.gameObject.AddComponent<EventAction>().action = "look";
		Go();
		// The place's renderers and the pin under it, gathered once and checked again after the
		// variables change.
		Renderer[] shown = place.GetComponentsInChildren<Renderer>();

		// Discovered but not discoverable, it stays hidden; the actor hears the truck all the same.
		Put(20);
		// The actor is enabled when the truck arrives, even though the place stays hidden.
		Assert.True(place.triggeredActor.modalEnabled);
		Assert.DoesNotContain(shown, r => r.enabled);
		Put(0);

		state.SetGameVar("overworld-visited-airplane", "false");
		state.SetGameVar("shannon-companion", "true");
		Put(20);
		// Once the place is discoverable and not yet visited, arriving shows every renderer and
		// sets overworld-visited-airplane to "true".
		Assert.All(shown, r => Assert.True(r.enabled));
		Assert.Equal("true", Var("overworld-visited-airplane"));
	}

	[Fact]
	public void NotesIcon()
	{
		Map();
		GUITrigger box = Add<GUITrigger>("Notes");
		box.transform.position = new Vector3(0.8f, 0.8f, 0);
		box.screenSpace = true;
		box.extents = new Vector2(0.1f, 0.1f);
		box.gameObject.AddComponent<MeshRenderer>();
		box.gameObject.AddComponent<OverworldNotesIcon>();
		Go();
		// Off the map's own hold on screen space, the icon's shows.
		Cursor.main.ExitScreenSpace();
		Mouse(box.transform.position);
		// While the mouse is over the icon, its colour changes and the cursor enters screen space;
		// moving away turns it white and leaves screen space.
		Assert.Equal(new Color(0, 1, 0.53f, 1), box.renderer.material.GetColor("_Color"));
		Assert.True(Cursor.main.screenSpace);
		Mouse(new Vector3(0.5f, 0.5f, 0));
		Assert.Equal(Color.white, box.renderer.material.GetColor("_Color"));
		Assert.False(Cursor.main.screenSpace);
		Click(box.transform.position);
		Host.Step();
		// The click opens the notes, so the shown text begins "Notes|".
		Assert.StartsWith("Notes|", Shown());
	}

	static Transform Button<T>(GameObject parent, int direction, bool seek) where T : GUILine
	{
		// The button object is named after its line type, so the four buttons have different names
		// under the radio.
		OverworldRadioTuneButton b = Add<OverworldRadioTuneButton>(typeof(T).Name, parent);
		b.direction = direction;
		b.seek = seek;
		b.gameObject.AddComponent<T>().screenSpace = true;
		b.gameObject.AddComponent<GUITrigger>().screenSpace = true;
		return b.transform;
	}

	[Fact]
	public void TuneTheRadio()
	{
		Map();
		OverworldRadioControls controls = Add<OverworldRadioControls>("Radio");
		GameObject radio = controls.gameObject;
		radio.transform.position = new Vector3(0.5f, 0.1f, 0);
		AudioSource[] noise = { radio.AddComponent<AudioSource>(), radio.AddComponent<AudioSource>() };
		noise[0].volume = noise[1].volume = 0.5f;
		radio.AddComponent<OverworldRadioTuner>();
		AudioSource[] station = new[] { 550f, 600, 700 }.Select(f =>
		{
			OverworldRadioStation s = Add<OverworldRadioStation>("Station", radio);
			s.frequency = f;
			s.bandwidth = 20;
			// The 600 station cannot be found by seeking, so a seek passes it.
			s.seekable = f != 600;
			s.gameObject.AddComponent<AudioSource>().volume = 0.8f;
			return s.audio;
		}).ToArray();
		controls.number = Add<GUIText>("Number", radio);
		controls.box = Obj("Box", Vector3.zero, radio).transform;
		controls.pixelHeight = 1;
		controls.numberPixelOffset = 100;
		controls.buttonPixelOffset = 50;
		Transform plus = controls.increaseButton = Button<OverworldRadioIncreaseLines>(radio, 1, false);
		controls.decreaseButton = Button<OverworldRadioDecreaseLines>(radio, -1, false);
		Transform seek = controls.seekIncreaseButton = Button<OverworldRadioSeekIncreaseLines>(radio, 1, true);
		controls.seekDecreaseButton = Button<OverworldRadioSeekDecreaseLines>(radio, -1, true);
		Go();
		// The seek button is expected 150 pixels right of the radio, which equals
		// numberPixelOffset plus buttonPixelOffset with pixelHeight 1.
		Near(new Vector3(0.5f + 150f / Screen.width, 0.1f, 0), seek.position, 1e-4f);
		Assert.Equal("531 kHz", controls.number.text);

		// Held for 1.25 s: the first frame, then each frame after 0.25 s.
		Click(plus.position, 75);
		Assert.Equal("546 kHz", controls.number.text);
		// (1 - 3.75 / 20)^4 = 0.8125^4, about 0.436, so the 550 station should be near 0.349 and
		// the first noise near 0.282, while the second noise is silent.
		float near = Mathf.Pow(1 - 3.75f / 20, 4);
		Assert.Equal(0.8f * near, station[0].volume, 2);
		Assert.Equal(0.5f * (1 - near), noise[0].volume, 2);
		Assert.Equal(0, noise[1].volume);

		// A seek passes the station that is not seekable and snaps onto the next, then runs to the band's end.
		Click(seek.position);
		Host.Run(2);
		Assert.Equal("700 kHz", controls.number.text);
		// Tuned to 700, only that station plays at 0.8; the other stations and both noises are at
		// 0.
		Assert.Equal(new[] { 0, 0, 0.8f, 0, 0 }, station.Concat(noise).Select(s => s.volume));
		Click(seek.position);
		Host.Run(8);
		// With no seekable station above 700, the second seek runs to 1611 kHz.
		Assert.Equal("1611 kHz", controls.number.text);
	}
}
