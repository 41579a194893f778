/*
 * Drives a farm scene frame by frame and checks how it reacts to the player's position, to fired
 * events, to actors triggered on the house and to console commands. Every test starts with Build,
 * sometimes given a '+'-joined string of variable names. It then advances simulated time through
 * Host and asserts on animation states, object activity, audio, cursor state and game variables.
 * The helpers at the top keep those asserts short. Listen feeds the shared heard list, so an event
 * is recorded only if Listen ran before it fired, and events are recorded in the order they fire.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static MouseCursorState;

public partial class FarmTests
{
	static Vector3 V(float x, float y = 0, float z = 0) { return new Vector3(x, y, z); }
	/// <summary>
	/// Passes when the two points lie within 0.01 units of each other; the message carries both
	/// vectors, so a failure shows how far off the position was.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) { True(Vector3.Distance(a, b) < 0.01f, a + " " + b); }
	static void Fire(string e) { EventManager.TriggerEvent(e); }
	// The two-sample noise, 0 then 1: a triangle wave of period 2.
	static float Tri(float x) { float f = x % 2; return f < 1 ? f : 2 - f; }
	/// <summary>
	/// Searches only the audio manager's own AudioSources and returns the last one whose clip has
	/// that name. It returns null when none does, which lets a test assert that a sound has not
	/// started yet.
	/// </summary>
	static AudioSource Sound(string clip) { return AudioManager.instance.GetComponents<AudioSource>().LastOrDefault(s => s.clip.name == clip); }
	/// <summary>
	/// Both the live cursor state and the pause menu's default must equal s. Comparing them as one
	/// pair of arrays reports both values when either is wrong.
	/// </summary>
	static void Cursors(MouseCursorState s) { Equal(new[] { s, s }, new[] { InputManager.main.CurrentMouseState.CursorState, PauseMenu.main.defaultCursorState }); }
	/// <summary>
	/// Compares the local rotation with Euler(x, y, 0) to within 0.01 degrees, so any roll about z
	/// fails the check.
	/// </summary>
	static void Turned(Transform t, float x, float y = 0) { True(Quaternion.Angle(Quaternion.Euler(x, y, 0), t.localRotation) < 0.01f); }
	bool Var(string key) { return state.GetGameVar(key).ToBoolean(); }
	/// <summary>
	/// Each handler captures its own n and appends it to heard when the event fires. So heard lists
	/// events in firing order, and an Equal on it checks the order as well as the set.
	/// </summary>
	void Listen(params string[] names) { foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n)); }
	/// <summary>
	/// Places Conway at (x, 0, z) and runs a tenth of a second, so components that react to the
	/// player's position have updated before the test reads them.
	/// </summary>
	void To(float x, float z = 0) { P("Conway").position = V(x, 0, z); Host.Run(0.1f); }
	AnimationState State(string path, string name) { return G<Animation>(path)[name]; }
	/// <summary>
	/// Clips on the MarquezFarm object are named MarquezFarm plus a suffix. The default empty
	/// suffix selects the main clip, whose normalizedTime equals the farm time after
	/// SetTimeImmediately.
	/// </summary>
	AnimationState Farm(string name = "") { return State("MarquezFarm", "MarquezFarm" + name); }

	[Fact]
	public void TimeOfDayFollowsThePlayer()
	{
		Build();
		To(20, 2);
		Host.Run(0.4f);
		// Moving the player does not set the time at once. 0.4 s later the time has left zero but
		// is still under 0.01; after a further minute it has settled at 0.4.
		InRange(farm.time, 0.001f, 0.01f);
		Host.Run(60);
		Equal(0.4f, farm.time, 3);
		// The HouseTv clip is expected to run at the same normalized time as the farm.
		Equal(farm.time, Farm("HouseTv").normalizedTime);
		// With minTime raised to 0.3 and the player moved on to x 30, the time settles at exactly
		// 0.3.
		farm.minTime = 0.3f;
		To(30);
		Host.Run(30);
		Equal(0.3f, farm.time, 3);
		farm.SetTimeImmediately(0.7f);
		// SetTimeImmediately moves the main clip to the new time and zeroes timeVelocity, so no
		// easing carries on from the earlier motion.
		True(Farm().normalizedTime == 0.7f && farm.timeVelocity == 0);
		Camera.main.transform.position = V(1, 2, 3);
		// One step is enough for the backdrop to take the camera's position.
		Host.Step();
		Equal(V(1, 2, 3), P("MarquezFarmCameraBackdrop").position);
		// The material's own albedo, 0 here, less the flicker.
		Equal(-Tri(Time.time * 10) * 0.1f, P("TvImageDetail").renderer.material.GetFloat("_Albedo"), 5);
		// The glow's z offset is a triangle wave of period 0.25 s (Tri with its argument times
		// eight), mapped from 0..1 onto -0.015..0.015. For example, Tri = 0.5 gives 0.
		Equal((Tri(Time.time * 8) * 2 - 1) * 0.015f, P("TruckGlow").localPosition.z, 5);
		farm.EnableWindowActors();
		// After OnLightswitch the Lightswitch clip is expected to be disabled. PrintAnimationTime
		// writes the value set just before it, 0.25, as the last log line.
		farm.OnLightswitch();
		farm.SetAnimationTime(0.25f);
		farm.PrintAnimationTime();
		True(G<BoxCollider>("ActorTv").enabled && !Farm("Lightswitch").enabled && Host.Log.Last() == "0.25");
	}

	[Fact]
	public void LightswitchWakesTheWeaverWhoLeaves()
	{
		Build();
		Listen("disable-save", "enable-save", "weaver-talk");
		Actor house = G<Actor>("ActorHouse");
		// Within two seconds, triggering Switch on the house actor must set the lightswitch
		// variable and slow the Lightswitch clip to speed 0.2. It must also show a modal with two
		// icons, disable the house collider and put the cursor in screen space.
		house.Trigger("Switch");
		True(Host.RunUntil(() => Var("marquez-farm-lightswitch"), 2));
		True(Farm("Lightswitch").speed == 0.2f && house.modal.icons.Count == 2 && !house.collider.enabled && Cursor.main.screenSpace);
		True(Host.RunUntil(() => Shown().Contains("Who turned on the light?"), 2));
		// Firing the event of the same name ends the sequence. Three seconds later saving has been
		// disabled and then the weaver has talked, in that order, and the action is cleared with
		// the clip at speed 5. enable-save waits for the weaver to leave.
		Fire("marquez-farm-lightswitch");
		Host.Run(3);
		Equal(new[] { "disable-save", "weaver-talk" }, heard);
		True(house.activeAction == null && Farm("Lightswitch").speed == 5);
		Turned(P("RockingChair"), 270, 35);
		// The weaver leaving makes enable-save the latest event, records the variable and
		// deactivates both the Weaver and the Car.
		Fire("marquez-farm-weaver-gone");
		True(heard.Last() == "enable-save" && Var("marquez-farm-weaver-gone") && !O("Weaver").activeSelf && !O("Car").activeSelf);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void LaterVisitsStartAsTheSaveLeftThem(bool later, bool seen)
	{
		// Later visits build from a string naming the lightswitch, TV setup and weaver-gone
		// variables, plus seen-band when seen is set. The first visit passes an empty string.
		Build(later ? "marquez-farm-lightswitch+marquez-farm-setuptv+marquez-farm-weaver-gone" + (seen ? "+marquez-farm-seen-band" : "") : "");
		Equal(later ? 5 : 0, Farm("Lightswitch").speed);
		// On a first visit the house TV is off, Conway carries the TV, the Weaver and the
		// foreground figure are present, and the band is absent. A later visit, band not yet seen,
		// reverses all five. Once the band has been seen it is gone again and the figure is back.
		Equal(new[] { later, !later, !later, later && !seen, seen || !later },
			new[] { Farm("HouseTv").enabled, conway.carryTv, O("Weaver").activeSelf, O("Ramblers").activeSelf, O("ForegroundFigure").activeSelf });
	}

	[Fact]
	public void ConwayCarriesTheTvUntilHeLimps()
	{
		Build();
		Host.Run(0.5f);
		Animation a = conway.animation;
		// Half a second in, Conway carries the TV: both TV renderers and the TV walk clip are on.
		True(conway.tv.renderer.enabled && conway.tvLines.renderer.enabled && a["MarquezFarmConwayWalkTv"].enabled);
		// Each TV variant of Idle, Walk and Run must match its plain clip in weight and normalized
		// time, so the carrying pose stays in step with plain locomotion.
		foreach (string s in new[] { "Idle", "Walk", "Run" })
			Equal(new[] { a["Conway" + s].weight, a["Conway" + s].normalizedTime }, new[] { a["MarquezFarmConway" + s + "Tv"].weight, a["MarquezFarmConway" + s + "Tv"].normalizedTime });
		Equal("grass", G<CharacterFootsteps>("Conway").currentFootstepCollection.name);
		// EnableTv is called while the limp is on. After limp-off the TV is still expected to be
		// put away, with both renderers and the TV idle clip off.
		Fire("conway-limp-on");
		farm.EnableTv();
		Host.Step();
		Fire("conway-limp-off");
		Host.Step();
		False(conway.carryTv || conway.tv.renderer.enabled || conway.tvLines.renderer.enabled || a["MarquezFarmConwayIdleTv"].enabled);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(false, true)]
	[InlineData(true, true)]
	public void ConwayTakesTheStairs(bool exit, bool limp)
	{
		Build(limp ? "conway-limp" : "");
		var house = G<Actor>("ActorHouse");
		// way selects the stair action and e the event suffix; for example, exit gives Down and
		// -stairs-down.
		string way = exit ? "Down" : "Up", e = "-stairs-" + way.ToLower();
		var action = (MarquezFarmHouseAction)house.Find(way);
		Vector3 at = Vector3.zero;
		// Records where Conway stands when the end event fires, while the root offset set below is
		// still in place.
		EventManager.AddEventListener("player-end" + e, () => at = conway.transform.position);
		Listen("player-start" + e);
		// Starting at the action's own start time lets the final check tell which way the farm
		// time moved.
		farm.SetTimeImmediately(action.startTime);
		// Hiding the cursor first shows whether the stairs restore the game cursor; among these
		// cases, leaving the house does.
		InputManager.main.CurrentMouseState.CursorState = Hide;
		house.Trigger(way);
		// Within 1.2 s the stairs take over Conway and his navigation agent is off.
		True(Host.RunUntil(() => !conway.agent.enabled, 1.2f));
		// Exactly one start event is heard. The minimum duration is 0.25 s for leaving and 1 s for
		// climbing. Mobility is 1 when exit is set and limp is not, and 0 in the other three
		// cases, e.g. exit with limp.
		True(heard.Count == 1 && action.minDuration == (exit ? 0.25f : 1) && G<CharacterPlatformMovement>("Conway").mobility == (exit && !limp ? 1 : 0));
		// A limping Conway uses the plain stair clip; otherwise the Tv variant plays, e.g.
		// MarquezFarmConwayWalkUpTv.
		var clip = conway.animation["MarquezFarmConwayWalk" + way + (limp ? "" : "Tv")];
		Host.Run(0.3f);
		True(clip.layer == 100 && clip.weight == 1);
		// Shifting the root during the climb must carry into where Conway ends up. The recorded
		// end position is the action's player position plus the same (0, 0, 1), and the marker
		// moves to the action's end transform.
		P("root").localPosition = V(0, 0, 1);
		True(Host.RunUntil(() => conway.agent.enabled, 2));
		Near(action.playerPosition.position + V(0, 0, 1), at);
		Near(action.endTransform.position, Marker.main.transform.position);
		Host.Run(1.1f);
		// The farm's time went from startTime toward endTime with the clip.
		True(P("root").localPosition == Vector3.zero && !clip.enabled && house.activeAction == null && (farm.time - action.startTime) * (action.endTime - action.startTime) > 0);
		// Footsteps after the stairs are grass outside, tile inside, or limp inside when limping.
		// The cursor returns to the game cursor, and the music drops under half volume, only on
		// exit.
		Equal(exit ? "grass" : limp ? "limp" : "tile", G<CharacterFootsteps>("Conway").currentFootstepCollection.name);
		Cursors(exit ? GameCursor : Hide);
		Equal(exit, Sound("music").volume < 0.5f);
	}

	[Fact]
	public void ShannonFollowsOverTheStairs()
	{
		// Shannon is made a companion here because the stair events are expected to take her out
		// of follow mode and back.
		Build("shannon-companion");
		Listen("companion-end-stairs-up", "companion-end-stairs-down");
		var companion = shannon.GetComponent<CharacterCompanion>();
		Transform s = shannon.transform;
		float start = Time.time;
		// The player's stair event alone starts her: actors are suppressed, her companion
		// component is off and she heads for the bottom of the stairs.
		Fire("player-start-stairs-up");
		True(Actor.suppressAll && !companion.enabled && shannon.target == P("StairsBottom"));
		Cursors(Hide);
		// Within six seconds she reaches the top and her own companion-end event fires. She is
		// then sent to the TV stand and looks at the TV point, still out of follow mode.
		True(Host.RunUntil(() => heard.Count == 1, 6));
		Near(P("StairsTop").position, s.position);
		True(shannon.target == P("TvStand") && shannon.poi.poi == P("TvPoi") && !companion.enabled);
		// At her spot already, she has not moved in a second: shifted and sent again.
		Host.Run(1.1f);
		True(s.position.x < 2.5f && shannon.isMoving);
		Host.Run(3);
		Cursors(GameCursor);
		// Running 8.1 s minus the time already spent lands 8.1 s after the stairs-up event,
		// however long the waits took. By then Conway's agent is heading for (-0.5, 0, 0).
		Host.Run(8.1f - (Time.time - start));
		Near(V(-0.5f), conway.agent.destination);
		Fire("player-start-stairs-down");
		True(Actor.suppressAll && shannon.target == P("StairsTop"));
		// Going down mirrors going up. At the bottom, actors are released, the companion is
		// enabled again and she follows Conway's agent.
		True(Host.RunUntil(() => heard.Count == 2, 10));
		Near(P("StairsBottom").position, s.position);
		True(!Actor.suppressAll && companion.enabled && shannon.follower.target == conway.agent);
		Cursors(GameCursor);
	}

	[Fact]
	public void TheBandPlaysOnceTheWeaverIsGone()
	{
		Build();
		// The band appears once the weaver-gone event fires, and the foreground figure is hidden
		// at the same moment.
		False(O("Ramblers").activeSelf);
		Fire("marquez-farm-weaver-gone");
		True(O("Ramblers").activeSelf && !O("ForegroundFigure").activeSelf);
		// Halfway through the zoom: a quarter of its effect.
		farm.SetTimeImmediately(0.2345f);
		To(40);
		// After 9.9 s at x 40, the band's song plays from the player's own position.
		Host.Run(9.9f);
		var song = G<AudioSource>("BandTrigger");
		var reverb = G<AudioReverbFilter>("BandTrigger");
		True(song.isPlaying && song.transform.position == V(40));
		// All six readings are rounded to three places so that one Equal compares them: song
		// volume, reverb dry and wet levels, high-pass cutoff, truck volume and environment
		// volume.
		Equal(new[] { 0.3f, -2100, -300, 182.5f, 0.25f, 0.4f }, new[] { song.volume, reverb.dryLevel, reverb.reverbLevel,
			G<AudioHighPassFilter>("BandTrigger").cutoffFrequency, G<AudioSource>("TruckSound").volume, Sound("environment").volume }.Select(v => (float)Math.Round(v, 3)));
		// After two more minutes the band faces 0 degrees, and a tenth of a second later it faces
		// -90.
		Host.Run(120);
		Turned(P("Band"), 0);
		Host.Run(0.1f);
		Turned(P("Band"), -90);
		// Leaving the area records the seen-band variable, which a later visit reads to hide the
		// band.
		Fire("leaving-area");
		True(Var("marquez-farm-seen-band"));
	}

	[Fact]
	public void TheFigureAppearsEveryHalfMinuteToMinute()
	{
		Build();
		AnimationState clip = State("ForegroundFigure", "MarquezFarmForegroundFigure");
		// The weaver's body stays hidden until Conway has walked to x 50.
		False(P("WeaverBody").renderer.enabled);
		To(50);
		True(P("WeaverBody").renderer.enabled);
		// There are two rounds. Each waits for the clip to start at speed 0.5, which must happen
		// 30 to 60 s after the previous round, then sends OnHalfway or OnEnd; either message must
		// stop the clip at speed 0.
		foreach (string end in new[] { "OnHalfway", "OnEnd" })
		{
			float start = Time.time;
			True(Host.RunUntil(() => clip.speed == 0.5f, 61));
			InRange(Time.time - start, 29.9f, 60.1f);
			O("ForegroundFigure").SendMessage(end);
			Equal(0, clip.speed);
		}
		// After OnEnd the clip is also rewound to time 0.
		Equal(0, clip.time);
	}

	[Fact]
	public void HorsesGrazeAndFlickTheirTails()
	{
		Build();
		float start = Time.time;
		Func<string, AnimationState> s = n => State("Horse", "MarquezHorse" + n);
		string[] layered = { "Grazing", "Tailwag", "Tailflick1", "Tailflick2" };
		// Grazing, tail wag and the two flicks sit on layers 2, 3 and 4. The two flicks share
		// layer 4 and speed 0.5; the others run at 0.8.
		Equal(new[] { 2, 3, 4, 4 }, layered.Select(n => s(n).layer));
		Equal(new[] { 0.8f, 0.8f, 0.5f, 0.5f }, layered.Select(n => s(n).speed));
		Func<float> flicks = () => s("Tailflick1").weight + s("Tailflick2").weight;
		// At 1.3 s nothing has started, not even Idle. By 1.6 s Idle, Grazing and Tailwag all play
		// at full weight.
		Host.Run(1.3f);
		True(flicks() == 0 && !s("Idle").enabled);
		Host.Run(0.3f);
		True(new[] { "Idle", "Grazing", "Tailwag" }.All(n => s(n).enabled && s(n).weight == 1));
		// Within four more seconds a flick's weight passes 0.9, between 2 and 5.05 s after the
		// start.
		True(Host.RunUntil(() => flicks() > 0.9f, 4));
		InRange(Time.time - start, 2, 5.05f);
	}

	[Fact]
	public void AgentsCrossTheYardWithoutAvoiding()
	{
		Build();
		// Starting from low quality shows the yard sets the value itself: no avoidance at x 60,
		// and high quality back at x 0.
		conway.agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		To(60);
		Equal(ObstacleAvoidanceType.NoObstacleAvoidance, conway.agent.obstacleAvoidanceType);
		To(0);
		Equal(ObstacleAvoidanceType.HighQualityObstacleAvoidance, conway.agent.obstacleAvoidanceType);
	}

	[Fact]
	public void TheTruckEntersTheCaveAndTheActEnds()
	{
		Build();
		farm.SetTimeImmediately(0.85f);
		// Tuning the TV at farm time 0.85 starts the tuning sound silent. The begin sound does not
		// exist yet at 7.9 s; by 14.1 s it plays and tuning has reached 0.5.
		Fire("marquez-farm-tunetv");
		var tuning = Sound("tuning");
		Equal(0, tuning.volume);
		Host.Run(7.9f);
		Null(Sound("begin"));
		Host.Run(6.2f);
		True(Sound("begin").isPlaying && tuning.volume == 0.5f);
		// Entering the cave suppresses actors, hides the cursor and shows the barn signal, which
		// gives way to the cave signal within 3.1 s.
		Fire("marquez-farm-enter-krz");
		True(Actor.suppressAll && O("SignalBarn").activeSelf && !O("SignalCave").activeSelf);
		Cursors(Hide);
		Host.Run(3.1f);
		True(!O("SignalBarn").activeSelf && O("SignalCave").activeSelf);
		Host.Run(1);
		// One second later Shannon's stop clip blends in on layer 10 while the truck clip is still
		// off. The truck clip starts 8 s later at quarter speed.
		AnimationState stop = State("ShannonTuningTv", "MarquezFarmShannonTuningTvStop"), truck = State("CaveTruck", "MarquezFarmTruckEnteringCave");
		True(stop.enabled && stop.layer == 10 && stop.weight > 0 && !truck.enabled);
		Host.Run(8);
		True(truck.enabled && truck.speed == 0.25f);
		Host.Run(7);
		// Seven seconds on, the tuning and backdrop sounds are silent and the after sound plays at
		// 0.5. 26 s later the farm time has reached 0.86.
		Equal(new[] { 0f, 0, 0.5f }, new[] { tuning.volume, Sound("backdrop").volume, Sound("after").volume });
		Host.Run(26);
		Equal(0.86f, farm.time, 3);
		// The variable is set to false in memory and the save is reloaded; it must come back true.
		// The end scene must then load within 13 s.
		state.SetGameVar("act-one-finished", "false", false);
		SaveGame.LoadOrCreateSaveGame();
		True(Var("act-one-finished"));
		True(Host.RunUntil(() => Application.loadedLevelName == "EndScene", 13));
	}

	[Fact]
	public void ConsoleShortcutsSkipAroundTheFarm()
	{
		Build("shannon-companion");
		var console = G<DeveloperConsole>("_Console");
		Transform c = conway.transform, m = Marker.main.transform;
		// The console registers 11 aliases. The skips below set Conway's position, the main farm
		// clip's time and the marker.
		Equal(11, console.aliasList.Count);
		console.Run("SkipToHouse");
		// SkipToHouse places Conway at fixed coordinates, sets the clip to 0.666, drops his
		// mobility to 0 and puts the marker on the lightswitch actor position.
		True(c.position == V(5.53f, 2.97f, 5.92f) && Farm().normalizedTime == 0.666f && G<CharacterPlatformMovement>("Conway").mobility == 0);
		Equal(P("ActorLightswitchPosition").position, m.position);
		console.Run("SkipToTop");
		// The later skips give the time as a fraction of 60, e.g. 25f / 60 ≈ 0.417 for the
		// hilltop. This skip also brings Shannon to Conway's side.
		True(c.position == P("TopOfHill").position && Farm().normalizedTime == 25f / 60);
		Near(c.position, shannon.transform.position);
		console.Run("SkipToWindow");
		True(Actor.suppressAll && !conway.carryTv && Farm().normalizedTime == 50f / 60 && c.position == P("ConwayTvPosition").position);
		console.Run("SkipToBackdrop");
		Equal(51.33333f / 60, Farm().normalizedTime);
		// Each signal command leaves exactly one signal active: the barn after TuneToBarn, the
		// cave after the other two. TruckEntersCave also starts the truck clip at quarter speed.
		foreach (string a in new[] { "TuneToCave", "TuneToBarn", "TruckEntersCave" })
		{
			console.Run(a);
			Equal(new[] { a == "TuneToBarn", a != "TuneToBarn" }, new[] { O("SignalBarn").activeSelf, O("SignalCave").activeSelf });
		}
		Equal(0.25f, State("CaveTruck", "MarquezFarmTruckEnteringCave").speed);
		// Shannon's walk commands move the marker to the lightswitch position or the hilltop, and
		// send her to the bottom or the top of the stairs.
		console.Run("ShannonWalkUp");
		True(m.position == P("ActorLightswitchPosition").position && shannon.target == P("StairsBottom"));
		console.Run("ShannonWalkDown");
		True(m.position == P("TopOfHill").position && shannon.target == P("StairsTop"));
		// ShannonHelpStart finds no object of that name in this scene, and the console's message
		// is the last log line.
		console.Run("ShannonHelpStart");
		Equal("Console: no object 'MarquezFarmShannonHelp'", Host.Log.Last());
	}
}
