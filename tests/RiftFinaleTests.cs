/*
 * Runs the rift stage play frame by frame and checks the finale. It covers the audience's gaze
 * targets, the gazed spotlight, coughs, ambience and the timed sound cues. It also covers the
 * cast's moves, the skeleton's yaw-mixed sound with its fade to quit, the fan, and a whole
 * four-act run. Most cases build the play, fix Random.seed where draws matter, move time forward
 * with Host steps and runs, then read state back through the lookups at the top. The yaws passed
 * to Look match where the scene puts its targets: jukebox 45, door −45, bar −135, and group i at
 * 90 × i.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static RiftTests;

public class RiftFinaleTests : GameTest
{
	/// <summary>
	/// The two audience members the scene builds; Member0 has local points and Member1 does not.
	/// </summary>
	static readonly string[] Members = { "Member0", "Member1" };
	/// <summary>
	/// GameObject.Find matches on the exact name, so every lookup here depends on the names
	/// RiftScene gives its objects.
	/// </summary>
	static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	static Vector3 At(string name) => GameObject.Find(name).transform.position;
	/// <summary>
	/// The transform a character is looking at now, read from its CharacterPointOfInterest.
	/// </summary>
	static Transform Poi(string member) => Get<CharacterPointOfInterest>(member).poi;
	/// <summary>
	/// Blend weight of one named clip in the object's legacy Animation, from 0 to 1.
	/// </summary>
	static float Weight(string who, string clip) => GameObject.Find(who).animation[clip].weight;
	static LowerDepthsRiftLighting Lights => LowerDepthsRiftLighting.main;
	/// <summary>
	/// Rounds to a set number of decimals, halves going to even, so float readings compare as exact
	/// tuples.
	/// </summary>
	static float R(float value, int digits) => System.MathF.Round(value, digits);

	[Fact]
	public void AudienceWatchesTheMainPointUntilIdleAndTheBarflyWhenPeekedAt()
	{
		// A fixed seed makes the members' random picks repeat from run to run.
		Random.seed = 7;
		Begun(true);
		Look(true, 180);
		var main = GameObject.Find("MainPoi").transform;
		// The comma expression steps the host after each move, so the main point shifts 1 m right
		// per frame for 20 frames.
		for (int i = 0; i < 20; i++, Host.Step()) main.position += Vector3.right;
		// Assert.Same compares references, so both members must hold that very transform, not just
		// one at the same spot.
		Assert.All(Members, m => Assert.Same(main, Poi(m)));
		// Idle a second after the ring of samples: points of its own, else the shared ones.
		Host.Run(6);
		// The range slices keep only the name prefix, so either Local0 or Local1 passes for
		// Member0, and either Aux0 or Aux1 for Member1.
		Assert.Equal(("Local", "Aux"), (Poi("Member0").name[..5], Poi("Member1").name[..3]));
		// Over eight seconds facing the bar turns everyone to the barfly.
		Look(true, 30);
		// 7.9 s and then 0.2 s put the checks on either side of the eight-second mark.
		Host.Run(7.9f);
		Assert.NotEqual("BarflyPoi", Poi("Member1").name);
		Host.Run(0.2f);
		Assert.All(Members, m => Assert.Equal("BarflyPoi", Poi(m).name));
	}

	[Fact]
	public void MemberDrawsAPointWhenTheDrawIsOne()
	{
		// The member's second draw of this seed is exactly 1, the top of Random.value's range.
		Levels.Root("Head").AddComponent<RiftSightline>();
		var audience = Levels.Root("Audience").AddComponent<LowerDepthsRiftAudience>();
		// The chained assignment makes the main point, the barfly point and a the same transform,
		// so only the local points differ from them.
		Transform a = audience.mainPoi = audience.barflyPoi = audience.transform, b = new GameObject().transform;
		b.parent = a;
		// The head is a child of the audience's own transform, so the point component and the
		// member share one object.
		audience.gameObject.AddComponent<CharacterPointOfInterest>().head = b;
		var member = audience.gameObject.AddComponent<LowerDepthsRiftAudienceMember>();
		(member.ignoreMainPoi, member.localPoi) = (true, new[] { a, b });
		Levels.Wake();
		Random.seed = 29210659;
		Host.Step();
		// Passes only if the draw of exactly 1 still lands on one of the two local points.
		Assert.Contains(audience.GetComponent<CharacterPointOfInterest>().poi, member.localPoi);
	}

	[Fact]
	public void GazeBringsTheSpotlightAndLeavingTakesItAway()
	{
		Begun(true);
		Look(true, -45);
		// xUnit's precision overload rounds both values to one decimal, so 0.45 through 0.549 all
		// pass.
		Host.Run(8.55f);
		Assert.Equal(0.5f, Lights.spotlightLevel, 1);
		// The door location sits at (5, 4, 5), so the spotlight has moved there from its start of
		// (0, 4, 0).
		Assert.Equal(At("door"), Lights.spotLight.transform.position);
		Look(true, 180);
		Host.Run(2.9f);
		// The level is read after the gaze has been away for 2.9 s, so the next second checks a
		// steady fall of about 0.18 per second.
		float lit = Lights.spotlightLevel;
		Host.Run(1);
		Assert.Equal(lit - 0.18f, Lights.spotlightLevel, 1);
	}

	[Fact]
	public void SpotlitAreasRestartTheirDelaysMoveTheLightAndGoOffOnTheirEvent()
	{
		Play(true);
		var door = Get<LowerDepthsRiftSpotlitArea>("doorArea");
		// The event name is set before Begin, so the area holds it from the start of the play.
		door.disableOnEvent = "door-locks";
		Begin();
		Look(true, -45);
		// 0.6 s of gaze, a turn away and back, then another 0.6 s: the light must still be dark,
		// because the delay started over.
		Host.Run(0.6f);
		Look(true, 180);
		Look(true, -45);
		Host.Run(0.6f);
		Assert.Equal(0, Lights.spotlightLevel);
		Host.Run(0.6f);
		// By 1.2 s after the return the delay has run out and the light is coming up.
		Assert.True(Lights.spotlightLevel > 0);
		// Lit elsewhere: out, moved to the bar, up again.
		Look(true, -135);
		// Gazing at the bar area while the door holds the light drops it, moves it to the bar
		// location and brings it back up.
		Host.Run(2);
		Assert.Equal(At("bar"), Lights.spotLight.transform.position);
		Assert.True(Lights.spotlightLevel > 0);
		Look(true, -45);
		EventManager.TriggerEvent("door-locks");
		Host.Run(1);
		Assert.Equal(0, Lights.spotlightLevel);
		// The event switches off the light and also disables the area component itself.
		Assert.False(door.enabled);
	}

	[Fact]
	public void SpotlitAreaTurnsTheLightOffOnItsEventAfterTheGazeLeft()
	{
		Play(true);
		Get<LowerDepthsRiftSpotlitArea>("doorArea").disableOnEvent = "door-locks";
		Begin();
		Look(true, -45);
		Host.Run(1.1f);
		Look(true, 180);
		// The event fires while nothing is gazed at, yet it must still leave the light off 6 s
		// later.
		EventManager.TriggerEvent("door-locks");
		Host.Run(6);
		Assert.Equal(0, Lights.spotlightLevel);
	}

	[Fact]
	public void CoughsScatterAfterTheirCueAndApplausePlays()
	{
		Random.seed = 5;
		Begun(true);
		var crowd = Get<LowerDepthsRiftAudienceSounds>("AudienceSounds");
		EventManager.TriggerEvent("audience-coughs");
		// The seed entry sits 5 s after the cue, so the first gap is measured from there and not
		// from the first cough.
		var coughs = new List<(float at, AudioClip clip)> { (Time.time + 5, null) };
		for (int i = 0; i < 2400; i++, Host.Step())
			foreach (AudioSource s in crowd.coughSources) if (s.isPlaying && s.time <= Time.deltaTime + 1e-4f) coughs.Add((Time.time, s.clip));
		// Zip pairs each cough with the entry before it, giving one gap per cough.
		var gaps = coughs.Skip(1).Zip(coughs, (b, a) => b.at - a.at).ToArray();
		Assert.All(gaps, gap => Assert.InRange(gap, 3.99f, 10.02f));
		// The gaps reach at least 15 s in total, but all gaps except the last stay under 15 s, so
		// coughing ends with the first cough at or past that span.
		Assert.True(gaps.Sum() >= 14.99f && gaps.Sum() - gaps.Last() < 15.01f);
		// Every cough uses a different clip. With five clips and gaps of 4 to 10 s, a span of
		// about 15 s fits this.
		Assert.Equal(gaps.Length, coughs.Skip(1).Select(c => c.clip).Distinct().Count());
		EventManager.TriggerEvent("applause");
		Assert.True(crowd.audio.isPlaying);
	}

	[Fact]
	public void CoughsGoOnWithOneClip()
	{
		Begun(true);
		// Removing four of the five clips leaves only cough0.
		Get<LowerDepthsRiftAudienceSounds>("AudienceSounds").coughClips.RemoveRange(1, 4);
		EventManager.TriggerEvent("audience-coughs");
		// Run apart, so that a hang fails the case.
		Assert.True(System.Threading.Tasks.Task.Run(() => Host.Run(30)).Wait(60000));
	}

	[Fact]
	public void AmbienceFollowsTheActsAndGivesWayToTheJukeboxDrone()
	{
		Play(true);
		var heard = Heard("sound-focus-jukebox", "end-sound-focus-jukebox");
		// The headset is already turned toward the jukebox, at 45 degrees, when the act begins.
		OVRDevice.SetOrientation(0, Quaternion.Euler(0, 45, 0));
		Begin();
		AudioSource outside = Get<AudioSource>("OutdoorSounds"), drone = Get<AudioSource>("Jukebox");
		Host.Run(1);
		// The ambience plays clip 0 at about 0.4, although the scene set the source to 0.8.
		Assert.Equal(("ambience0", 0.4f), (outside.clip.name, R(outside.volume, 1)));
		// Gazed at as the act began: 4 s.
		Took(3, () => heard.Count == 1);
		// Eased for 5 s: the drone up toward 0.1 at rate 0.1, the ambience down toward 0.
		Host.Run(5);
		Assert.Equal(("drone0", 0.04f, 0.49f), (drone.clip.name, R(drone.volume, 2), R(outside.volume, 2)));
		Look(true, 180);
		Took(1, () => heard.Count == 2);
		Host.Run(3);
		Assert.True(drone.volume < 0.015f && outside.volume > 0.5f);
		Look(true, 45);
		Took(1, () => heard.Count == 3);
		EventManager.TriggerEvent("end-act");
		Host.Run(1);
		Assert.Equal(0.4f, outside.volume, 1);
		EventManager.TriggerEvent("drive-by-right");
		// The drive-by plays on one of the audio manager's sources at 0.4, not on the outdoor
		// source.
		Assert.Contains(AudioManager.instance.GetComponents<AudioSource>(), s => s.clip.name == "driveRight" && s.isPlaying && s.volume == 0.4f);
		// No jukebox in the last act.
		LowerDepthsRiftDialogManager.main.currentAct = 4;
		EventManager.TriggerEvent("begin-act");
		Host.Step();
		Assert.True(!drone.isPlaying && drone.volume == 0);
	}

	[Fact]
	public void CuesPlayTheDoorTheGlassesTheTvAndTheSong()
	{
		Begun(true);
		AudioSource tv = Get<AudioSource>("TvSound"), song = Get<AudioSource>("JukeboxSong");
		// All four cues fire in the same frame, so the door and the clink play at once while the
		// TV and the song wait.
		foreach (string cue in new[] { "door-open-close", "glasses-clink", "tv-on", "setup-act-4" }) EventManager.TriggerEvent(cue);
		Assert.True(Get<AudioSource>("DoorSound").isPlaying && Get<AudioSource>("GlassesClinkSound").isPlaying);
		Host.Run(0.95f);
		// 0.95 s after the cues nothing has started. At 3.5 s in total, both the TV and the song
		// are playing.
		Assert.False(tv.isPlaying || song.isPlaying);
		// 2.5 s later: the TV eased (rate 0.1) toward 0.25, the song there at 0.1 a second.
		Host.Run(2.55f);
		Assert.True(tv.isPlaying && song.isPlaying);
		Assert.Equal((0.055f, 0.25f), (R(tv.volume, 3), R(song.volume, 3)));
		EventManager.TriggerEvent("tv-off");
		EventManager.TriggerEvent("skeleton-enters");
		// At 2.95 s the song's pitch has not yet changed and the TV is almost silent. By 4 s the
		// pitch has dropped to 0.85.
		Host.Run(2.95f);
		Assert.True(song.pitch == 1 && tv.volume < 0.02f);
		Host.Run(1.05f);
		Assert.Equal(0.85f, song.pitch, 2);
	}

	[Fact]
	public void CharactersWaitOffstageAndPearlLeavesAndReturns()
	{
		Begun(true);
		// Rosa's mark equals her scene position, (i − 2, 0, 10) with i = 1. Lawrence's, one metre
		// right, is index 2's spot at (0, 0, 10).
		Vector3 rosa = new Vector3(-1, 0, 10), off = new Vector3(0, -10, 0);
		// All three characters start 10 m below the stage, out of view.
		Assert.Equal(new[] { off, off, off }, new[] { At("rosa"), At("lawrence"), At("skeleton") });
		var pearl = LowerDepthsRiftPearl.main;
		var agent = pearl.GetComponent<NavMeshAgent>();
		var heard = Heard("rosa-enters", "lawrence-enters");
		EventManager.TriggerEvent("pearl-leaves");
		// Pearl walks first to the point before the stool, then heads for the corner. Rosa enters,
		// and then Lawrence.
		Took(3.5f, () => agent.destination == At("BeforeStool"));
		Took(1, () => pearl.GetComponent<CharacterManager>().target == pearl.waypointCorner);
		Took(1.5f, () => heard.Count == 1);
		Took(0.5f, () => heard.Count == 2);
		Assert.Equal((rosa, rosa + Vector3.right), (At("rosa"), At("lawrence")));
		Host.Run(10);
		EventManager.TriggerEvent("pearl-enters");
		AnimationState sit = pearl.animation["PearlSitDown"], idle = pearl.animation["PearlIdleSit"];
		Took(6, () => agent.destination == At("Stool"));
		Took(1, () => sit.enabled);
		Host.Run(1);
		// One second into sitting down, the sit clip holds the full weight and the sitting idle
		// has none.
		Assert.Equal((1f, 0f), (sit.weight, idle.weight));
		Took(3, () => !sit.enabled);
		Vector3 torso = pearl.torso.position;
		// After the sit, the shadow follows the torso in x and z at a fixed height of 2.2.
		Assert.Equal((1f, new Vector3(torso.x, 2.2f, torso.z)), (idle.weight, pearl.pearlShadow.position));
		LowerDepthsRiftEvelyn.main.Drunken();
		LowerDepthsRiftHarry.main.Clean();
		LowerDepthsRiftLawrence.main.Dejected();
		Host.Run(2.05f);
		// About two seconds after each call, the new clip has crossfaded to full weight.
		Assert.Equal((1f, 1f, 1f), (Weight("evelyn", "EvelynBarIdle2"), Weight("harry", "HarryBarClean"), Weight("lawrence", "LawrenceSittingDejected")));
		LowerDepthsRiftHarry.main.Idle();
		Host.Run(1.05f);
		Assert.Equal(1, Weight("harry", "HarryBarIdle1"));
		EventManager.TriggerEvent("setup-skeleton");
		// setup-skeleton puts the skeleton at index 4's spot, (2, 0, 10).
		Assert.Equal(new Vector3(2, 0, 10), At("skeleton"));
	}

	[Fact]
	public void FinaleFollowsTheHeadsYawThenFadesAndQuits()
	{
		// Flat mode: the scene's flat camera is used, not the headset eyes.
		Begun(false);
		Look(false, 180);
		var heard = Heard("setup-skeleton", "end-game");
		Host.Tap(KeyCode.E);
		AudioSource close = Get<AudioSource>("Close"), distant = Get<AudioSource>("Distant");
		// The level at 0.5 after 4 s; at yaw 180 all of it distant (at most 0.5), at 90 shared.
		Host.Run(4);
		Assert.True(close.isPlaying && distant.isPlaying && close.volume == 0);
		Assert.Equal(0.25f, distant.volume, 2);
		Look(false, 90);
		Host.Run(1);
		// At yaw 90, a second later with the level higher, the volume is split between close,
		// 0.31, and distant, 0.16.
		Assert.Equal((0.31f, 0.16f), (R(close.volume, 2), R(distant.volume, 2)));
		Look(false, 0);
		Took(5, () => heard.Count == 2);
		Host.Step();
		// The single texture drawn, from the camera fader, is fully opaque.
		Assert.Equal(1, Host.Drawn.Single(d => d.kind == "texture").color.a);
		Host.Run(6);
		// Six seconds after full black the listener is still loud. About 3 s later it has faded to
		// zero, and the quit follows.
		Assert.True(AudioListener.volume > 0.95f && close.volume < 0.5f);
		Host.Run(3.1f);
		Assert.Equal(0, AudioListener.volume);
		Took(2.9f, () => Host.QuitRequested);
	}

	[Fact]
	public void FansTurnAtTheirOwnPaceFromAnOffset()
	{
		Play(true);
		Transform fan = GameObject.Find("Fan").transform;
		fan.localEulerAngles = Vector3.up * 20;
		Begin();
		float t = Time.time, from = fan.localEulerAngles.y;
		Host.Run(1);
		// Whole degrees a second (at speed 0.5) and whole degrees of offset.
		float rate = Mathf.DeltaAngle(from, fan.localEulerAngles.y) / (Time.time - t) * 2, offset = from - 20 - t * rate / 2;
		Assert.InRange(R(rate, 1), 30, 59);
		Assert.InRange(R(offset, 1), 0, 29);
		// Rounding to zero and to one decimal must agree, so both values are whole numbers.
		Assert.Equal((R(rate, 0), R(offset, 0)), (R(rate, 1), R(offset, 1)));
	}

	[Fact]
	public void WholePlayRunsWithTheMouseFromStartToTheQuit()
	{
		// Four one-line conversations, "Act 1" to "Act 4". Only the last line fires
		// skeleton-enters.
		Play(false, Enumerable.Range(1, 4).Select(a => "<c><line" + (a == 4 ? " event=\"skeleton-enters\"" : "") + ">Act " + a + "</line></c>").ToArray());
		// Group i plays act i + 1. Only the first three end their act when done, so act 4 leads
		// into the finale.
		for (int i = 0; i < 4; i++) (RiftScene.groups[i].act, RiftScene.groups[i].triggerActEndingWhenDone) = (i + 1, i < 3);
		string[] cues = "begin-act-1 end-act-1 begin-act-2 end-act-2 begin-act-3 end-act-3 begin-act-4 setup-skeleton end-game".Split(' ');
		var heard = Heard(cues);
		// A 0.05 s frame keeps the long run to fewer steps.
		Host.FrameTime = 0.05f;
		for (int act = 1; act < 4; act++)
		{
			Assert.True(Host.RunUntil(() => heard.Contains("end-act-" + act), 60));
			// Turning to 90 × act degrees faces the group for the next act.
			Look(false, 90 * act);
		}
		Assert.True(Host.RunUntil(() => heard.Contains("setup-skeleton"), 60));
		Look(false, 0);
		Host.Run(30);
		Assert.True(Host.QuitRequested);
		// Assert.Equal compares the two sequences in order, so each cue must be heard once, in
		// this order, with nothing else in between.
		Assert.Equal(cues, heard);
	}
}
