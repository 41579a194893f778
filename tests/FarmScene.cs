/*
 * Test scene builder for the Marquez farm. O makes objects from slash paths, creating missing
 * parents recursively and caching each object under its full path and its leaf name; A, G, P, R
 * and Clip build on it. Build sets up input, camera, cursor, GUI and dialog, Conway with limp and
 * TV, Shannon as companion with stairs, the farm props, actors, sounds, the band and figure, the
 * horse and the camera triggers. It then loads the game state with the '+'-separated conditions,
 * sets the cursor and steps once, so every object must exist before that step runs Start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The farm as its scene file holds it, with what the code finds by path. Conway stands at the origin, the
/// triggers apart on the x axis: rail 20, time 30, band 40, figure 50, avoidance 60.
/// </summary>
public partial class FarmTests : GameTest
{
	// By path, and by name for the first of that name.
	readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
	readonly List<string> heard = new List<string>();
	GameStateManager state;
	/// <summary>
	/// Set by Build for the tests to drive; null until Build runs.
	/// </summary>
	MarquezFarm farm;
	MarquezFarmConway conway;
	CharacterManager shannon;

	GameObject O(string path, float x = 0, float y = 0, float z = 0)
	{
		// A cached path is returned as it is, so the coordinates of a second call are ignored and
		// the object stays put.
		if (made.TryGetValue(path, out GameObject go)) return go;
		// For "Conway/Tv" the leaf "Tv" is made and parented to O("Conway"), which creates Conway
		// first if needed.
		int i = path.LastIndexOf('/');
		go = i < 0 ? Levels.Root(path) : new GameObject(path.Substring(i + 1));
		if (i > 0) go.transform.parent = O(path.Substring(0, i)).transform;
		// Set after parenting, so x, y and z are world coordinates.
		go.transform.position = new Vector3(x, y, z);
		// TryAdd keeps the first object with a leaf name, so "Conway/Body" can also be found as
		// "Body" unless that name is already taken.
		made.TryAdd(go.name, go);
		return made[path] = go;
	}

	/// <summary>
	/// Repeated calls on one path stack components on the same object, as Conway gets many.
	/// </summary>
	T A<T>(string path, float x = 0, float y = 0, float z = 0) where T : Component { return O(path, x, y, z).AddComponent<T>(); }
	/// <summary>
	/// G and P index the cache directly and throw KeyNotFoundException for a path not yet made.
	/// </summary>
	T G<T>(string path) where T : Component { return made[path].GetComponent<T>(); }
	Transform P(string path) { return made[path].transform; }
	Transform R(string path) { return A<MeshRenderer>(path).transform; }
	static AudioClip S(string name) { return Host.CreateAudioClip(name, 60); }
	static GameObject L(string name) { return (GameObject)Resources.Load(name); }

	// The clips hold their last frame.
	void Clip(string path, string name, float length = 2, WrapMode wrap = WrapMode.ClampForever)
	{
		GameObject go = O(path);
		// An existing Animation is reused, so every clip on a path shares one component.
		Host.AddAnimationState(go.GetComponent<Animation>() ?? go.AddComponent<Animation>(), name, length).wrapMode = wrap;
	}

	T Trigger<T>(string name, float x) where T : Component
	{
		// A 2 × 2 × 8 trigger box at x on the axis, kept apart from the others.
		var c = A<BoxCollider>(name, x);
		(c.isTrigger, c.transform.localScale) = (true, new Vector3(2, 2, 8));
		return c.gameObject.AddComponent<T>();
	}

	CharacterManager Character(string name, float x)
	{
		// The collider comes first, on the same object the manager is added to.
		A<BoxCollider>(name, x);
		foreach (string c in new[] { "Idle", "Walk", "Run" }) Clip(name, name + c, 1, WrapMode.Loop);
		A<CharacterPlatformMovement>(name);
		A<CharacterFollower>(name);
		return A<CharacterManager>(name);
	}

	// The scene with those conditions ("a+b") set before Start.
	void Build(string conditions = "")
	{
		Host.FrameTime = 0.05f;
		A<InputManager>("_InputManager");
		Levels.FadingCamera();
		A<Cursor>("Cursor");
		var gui = A<GUIManager>("GUIManager");
		(gui.dialogBoxPrefab, gui.dialogTextRendererPrefab, gui.dialogTextRendererButtonPrefab) = (L("DialogBox"), L("DialogText"), L("DialogTextButton"));
		A<DialogDisplay>("Dialog").gameObject.AddComponent<DialogManager>();

		// The tag goes on before Character reuses the same cached object.
		O("Conway").tag = "Player";
		CharacterManager c = Character("Conway", 0);
		// Names starting with "C" stay as they are; the rest take the prefix, so "IdleTv" becomes
		// "MarquezFarmConwayIdleTv".
		foreach (string n in "ConwayIdleLimp ConwayWalkLimp IdleTv WalkTv RunTv WalkUp WalkDown WalkUpTv WalkDownTv".Split(' ')) Clip("Conway", n.StartsWith("C") ? n : "MarquezFarmConway" + n);
		var steps = A<CharacterFootsteps>("Conway");
		foreach (string n in new[] { "dirt", "grass", "limp", "tile" }) steps.footstepCollections.Add(new CharacterFootstepCollection { name = n });
		var limp = A<ConwayLimp>("Conway");
		(limp.skinnedMeshRenderer, limp.meshWithHat, limp.meshWithoutHat) = (A<SkinnedMeshRenderer>("Conway/Body"), new Mesh(), new Mesh());
		conway = A<MarquezFarmConway>("Conway");
		(conway.tv, conway.tvLines) = (R("Conway/Tv"), R("Conway/TvLines"));
		O("Conway/ConwayArmature/root");
		// The audio listener finds Conway when it wakes.
		Levels.SceneManagers();
		A<SphereCollider>("Marker");
		foreach (string n in new[] { "Marker", "MarkerHit" }) Clip("Marker", n);
		foreach (string n in new[] { "StakeHalo", "Ring" }) R("Marker/" + n);
		// The marker follows Conway's NavMeshAgent.
		A<Marker>("Marker").follower = c.GetComponent<NavMeshAgent>();

		shannon = Character("ShannonCompanion", 2);
		A<CharacterPointOfInterest>("ShannonCompanion").head = O("ShannonCompanion/Head").transform;
		var companion = A<CharacterCompanion>("ShannonCompanion");
		(companion.condition, companion.target) = ("shannon-companion", c);
		var stairs = A<MarquezFarmStaircase>("ShannonCompanion");
		(stairs.stairsBottom, stairs.stairsTop, stairs.climbTime) = (O("StairsBottom", 3, 0, 2).transform, O("StairsTop", 3, 3, 5).transform, 1);
		var house = A<MarquezFarmHouseShannon>("HouseShannon");
		(house.shannon, house.standPosition, house.tvPoi) = (companion, O("TvStand", 3, 3, 5).transform, O("TvPoi", 5, 3, 5).transform);

		// Gives the clips MarquezFarm, MarquezFarmLightswitch and MarquezFarmHouseTv, each 60
		// long.
		foreach (string n in new[] { "", "Lightswitch", "HouseTv" }) Clip("MarquezFarm", "MarquezFarm" + n, 60);
		foreach (string p in "House/RockingChair House/Car Backdrop/WindmillTowerLines/WindmillPivot/WindmillBladesLines Foreground/Truck/TruckBody Foreground/Truck/TruckGlow".Split(' '))
			O("MarquezFarm/MarquezFarm" + p);
		foreach (string p in new[] { "House/TvImageDetail", "Backdrop/Mist" }) R("MarquezFarm/MarquezFarm" + p);
		A<Camera>("MarquezFarm/MarquezFarmCameraBackdrop");
		farm = A<MarquezFarm>("MarquezFarm");
		// Actors sit far back on z, −200, −100 and −150, away from the triggers on the x axis.
		A<BoxCollider>("ActorTv", 0, 0, -200);
		O("Weaver");
		var talk = A<EventAction>("ActorWeaver", 0, 0, -100);
		(talk.action, talk.eventName, talk.movePlayer) = ("Talk", "weaver-talk", false);
		A<Actor>("ActorWeaver");
		// One actor holds the lightswitch and both ways over the stairs.
		A<BoxCollider>("ActorHouse", 0, 0, -150);
		var light = A<MarquezFarmLightswitch>("ActorHouse");
		(light.action, light.condition, light.movePlayer, light.conversationPosition) = ("Switch", "!marquez-farm-lightswitch", false, O("TalkHere", 0, 2).transform);
		light.conversationFile = Host.CreateTextAsset("Weaver", "<talk><scene name='intro'><line>Who turned on the light?</line></scene></talk>");
		// Two house actions share ActorHouse: Up enters from 0.5 to 0.52 at x 1, Down exits from
		// 0.52 back to 0.5 at x −1.
		foreach (bool up in new[] { true, false })
		{
			var h = A<MarquezFarmHouseAction>("ActorHouse");
			(h.action, h.mode, h.movePlayer, h.startTime, h.endTime) = (up ? "Up" : "Down", up ? MarquezFarmHouseActionMode.Enter : MarquezFarmHouseActionMode.Exit, false, up ? 0.5f : 0.52f, up ? 0.52f : 0.5f);
			(h.playerPosition, h.endTransform) = (O(h.action + "Here", up ? 1 : -1).transform, O(h.action + "End", up ? 1 : -1, 0, 3).transform);
		}
		A<Actor>("ActorHouse");

		var sounds = A<MarquezFarmSounds>("Sounds");
		(sounds.environmentClip, sounds.musicClip, sounds.environmentVolume, sounds.musicVolume) = (S("environment"), S("music"), 0.8f, 0.6f);
		var ending = A<MarquezFarmEndingSounds>("Ending");
		(ending.tvChangeBackdropSound, ending.tvZoomBeginSound, ending.tvZoomBackgroundWhileTuningSound, ending.tvBackgroundAfterTuningSound) = (S("backdrop"), S("begin"), S("tuning"), S("after"));
		var signal = A<MarquezFarmSignal>("MarquezFarmSignal");
		(signal.barn, signal.cave) = (O("SignalBarn"), O("SignalCave"));
		var krz = A<MarquezFarmEnterKrz>("MarquezFarmEnterKrz");
		(krz.endTime, krz.shannonTuningTv, krz.truck) = (0.86f, O("ShannonTuningTv").transform, O("CaveTruck").transform);
		Clip("ShannonTuningTv", "MarquezFarmShannonTuningTvStop");
		Clip("CaveTruck", "MarquezFarmTruckEnteringCave");
		// Each name's length becomes its x, so ShannonTuningTvLight stands at x 20 and TopOfHill
		// at 9, all at z 5.
		foreach (string n in new[] { "ShannonTuningTvLight", "ActorLightswitchPosition", "TopOfHill", "ConwayTvPosition" }) O(n, n.Length, 0, 5);
		A<DeveloperConsole>("_Console");
		A<MarquezFarmConsoleShortcuts>("_Console");

		// The figure's trigger finds the figure at Start, before the band may hide it.
		Clip("ForegroundFigure", "MarquezFarmForegroundFigure", 10);
		// The Weaver body starts with its renderer off.
		R("ForegroundFigure/WeaverBody").renderer.enabled = false;
		A<MarquezFarmForegroundFigure>("ForegroundFigure");
		Trigger<MarquezFarmForegroundFigureTrigger>("FigureTrigger", 50);
		A<MarquezFarmBedquiltRamblers>("Ramblers").foregroundFigure = P("ForegroundFigure");
		O("Ramblers/Band");
		// The band trigger's AudioSource carries the song, with reverb and high-pass filters on
		// the same object.
		Trigger<AudioSource>("BandTrigger", 40).clip = S("song");
		A<AudioReverbFilter>("BandTrigger");
		A<AudioHighPassFilter>("BandTrigger");
		A<MarquezFarmBedquiltRamblersTrigger>("BandTrigger");
		A<LocalSound>("TruckSound").tags.Add("truck");

		foreach (string n in "Idle Grazing Tailwag Tailflick1 Tailflick2".Split(' ')) Clip("Horse", "MarquezHorse" + n);
		foreach (string n in new[] { "Torso/Neck1", "Hip/Tail1" }) O("Horse/HorseArmature/Root/" + n);
		var horse = A<MarquezFarmHorse>("Horse");
		(horse.offset, horse.speed) = (1.5f, 0.8f);
		Trigger<MarquezFarmAvoidance>("Avoidance", 60);
		var rail = Trigger<MarquezFarmCameraRail>("Rail", 20);
		(rail.startTime, rail.endTime, rail.direction) = (0.2f, 0.6f, new Vector3(0, 0, 4));
		Trigger<MarquezFarmCameraTrigger>("TimeTrigger", 30).time = 0.1f;

		state = GameState();
		// "a+b" sets a and b; empty pieces are skipped, so the default sets nothing.
		foreach (string v in conditions.Split('+')) if (v != "") state.SetGameVar(v, "true");
		// The cursor starts as GameCursor so tests can see the scene change it.
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Host.Step();
	}
}
