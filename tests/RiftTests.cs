/*
 * Tests for the rift play scene that RiftScene loads, driven through a Host that steps frames,
 * runs time and fakes the headset, mouse and keys. Each test checks the singletons the scene
 * exposes: the lighting, the subtitle boxes, the voice, the attention cast and the dialog manager.
 * Play creates the game state and loads the scene with the mode and conversation groups given.
 * Begin sets the cue and gallery flags and steps two frames. Calling Play alone lets a test change
 * what Start reads before calling Begin. Look, Heard and Took turn the view, record events by name
 * and time a wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RiftTests : GameTest
{
	/// <summary>
	/// Long is 23 letters. Hi is the form the box text takes for Talk's first line: the bracketed
	/// name becomes bold and the braced word becomes italic.
	/// </summary>
	const string Long = "abcdefghijklmnopqrstuvw", Hi = "<b>HARRY:</b>\n<i>Hi</i> there";
	// Harry's line, a name row and one more (2 s), then Rosa's three rows (6 s).
	const string Talk = "<c><line speaker=\"harry\">[HARRY:]\n{Hi} there</line><line speaker=\"rosa\" event=\"drive-by\">" + Long + "\nb\nc</line></c>";

	/// <summary>
	/// Records gaze events in the order they come: "+" for each enter and "-" for each exit, so
	/// "+-+-" means two enter and exit pairs.
	/// </summary>
	public class Probe : MonoBehaviour
	{
		public string got = "";
		void OnCursorEnter() { got += "+"; }
		void OnCursorExit() { got += "-"; }
	}

	static LowerDepthsRiftLighting Lights => LowerDepthsRiftLighting.main;
	static LowerDepthsRiftModalRift Box => LowerDepthsRiftModalRift.main;
	/// <summary>
	/// Reads the _Albedo float of the object's material, which is the level the tests check on each
	/// glow.
	/// </summary>
	static float Albedo(Transform t) => t.renderer.material.GetFloat("_Albedo");
	static Vector3 At(string name) => GameObject.Find(name).transform.position;

	// The play woken; what its Start reads may still be set. Begin: the act begins a frame after Start
	// (the cues' debug) and no intro (gallery mode).
	internal static GameStateManager Play(bool rift, params string[] groups)
	{
		// Returned so that tests can read the game vars the play sets, such as started-play and
		// finished-play.
		GameStateManager state = GameState();
		RiftScene.Load(rift, groups);
		return state;
	}

	/// <summary>
	/// Play and Begin in one call, for tests that set nothing before Start.
	/// </summary>
	internal static void Begun(bool rift, params string[] groups)
	{
		Play(rift, groups);
		Begin();
	}

	internal static void Begin()
	{
		RiftScene.stage.GetComponent<LowerDepthsRiftLightingCues>().debug = LowerDepthsRiftInputSelector.main.galleryMode = true;
		Host.Step(2);
	}

	// The headset, or in flat mode the mouse (a pixel a degree), turned to that yaw.
	internal static void Look(bool rift, float yaw)
	{
		if (rift) OVRDevice.SetOrientation(0, Quaternion.Euler(0, yaw, 0));
		else Host.MoveMouse(yaw, 0);
		// One frame is stepped so that the turn has taken effect before the caller asserts.
		Host.Step();
	}

	internal static List<string> Heard(params string[] names)
	{
		List<string> heard = new List<string>();
		// In C# 5 and later each foreach pass gets its own name, so each listener adds its own
		// event's name. The list keeps order and repeats.
		foreach (string name in names) EventManager.AddEventListener(name, () => heard.Add(name));
		return heard;
	}

	/// <summary>
	/// Runs until the condition holds, allowing one second past the expected time, then checks the
	/// elapsed time to within 0.05 s. For example, Took(2.25f, ...) passes between 2.2 and 2.3 s.
	/// </summary>
	internal static void Took(float seconds, System.Func<bool> until)
	{
		float start = Time.time;
		Assert.True(Host.RunUntil(until, seconds + 1));
		Assert.InRange(Time.time - start, seconds - 0.05f, seconds + 0.05f);
	}

	[Fact]
	public void TitleCardShowsThenLoadsThePlay()
	{
		MeshRenderer card = Levels.Root("Title").AddComponent<MeshRenderer>();
		card.gameObject.AddComponent<LowerDepthsRiftTitleScene>();
		Levels.Wake();
		Host.Step();
		// Over the running totals: the card is hidden after the first frame, shown by about 2.05
		// s, hidden again by 6.05 s, and the play's level is loaded by 8.05 s.
		Assert.False(card.enabled);
		Host.Run(2.05f);
		Assert.True(card.enabled);
		Host.Run(4);
		Assert.False(card.enabled);
		Host.Run(2);
		Assert.Equal(RiftScene.Level, Application.loadedLevelName);
	}

	/// <summary>
	/// The rows are rift without gallery, flat without gallery, and rift with gallery.
	/// </summary>
	[Theory, InlineData(true, false), InlineData(false, false), InlineData(true, true)]
	public void StartingSetsUpTheModeThenTheIntro(bool rift, bool gallery)
	{
		GameStateManager state = Play(rift);
		LowerDepthsRiftInputSelector.main.galleryMode = gallery;
		List<string> heard = Heard("start-intro");
		// The mode is set up after one frame in rift mode and after two frames in flat mode.
		Host.Step(rift ? 1 : 2);
		if (gallery)
		{
			Host.Run(1);
			Host.MouseDown();
			Host.Step();
		}
		// start-intro has not fired yet, even though the mode is set up. It fires on the next
		// step, checked below.
		Assert.Empty(heard);
		Assert.True(Screen.lockCursor && state.GetGameVar("started-play").ToBoolean());
		Assert.Equal((rift, !rift), (Box.gameObject.activeSelf, LowerDepthsRiftModal.main.gameObject.activeSelf));
		Assert.Equal(rift ? 1 : 2, LowerDepthsRiftModal.main.GetComponent<RiftWidget>().viewportScale);
		// In flat mode the sightline debug, pausing and the flat camera are all on. In rift mode
		// at least one of them is not.
		Assert.Equal(!rift, RiftSightline.main.debug && PauseMenu.main.canPause && Camera.main == RiftScene.flat);
		Host.Step();
		Assert.Single(heard);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void GazeEntersAndLeavesColliders(bool rift)
	{
		Play(rift, Talk, Talk);
		Host.Step(3);
		// Facing away first, so that the probes added next see no stale enter.
		Look(rift, 180);
		Probe ahead = RiftScene.groups[0].gameObject.AddComponent<Probe>(), right = RiftScene.groups[1].gameObject.AddComponent<Probe>();
		// With group 1's collider off, the turn to 90 reaches only group 0: the look at 0 enters
		// (+), 90 exits (-), 0 enters again (+), and disabling group 0's collider exits (-). The
		// result is "+-+-" and an empty string for group 1.
		RiftScene.groups[1].collider.enabled = false;
		Look(rift, 0);
		Look(rift, 90);
		Look(rift, 0);
		RiftScene.groups[0].collider.enabled = false;
		Host.Step();
		Assert.Equal(("+-+-", ""), (ahead.got, right.got));
	}

	[Fact]
	public void ActsFollowTheirCues()
	{
		GameStateManager state = Play(true, Talk);
		// A fixed 0.05 s frame makes the 21.2 s wait and the later waits repeatable.
		Host.FrameTime = 0.05f;
		string[] cues = ("audience-coughs begin-act begin-act-1 audience-coughs end-act-1 setup-act-2 tv-on begin-act begin-act-2 "
			+ "audience-coughs end-act-2 tv-off setup-act-3 pearl-leaves begin-act begin-act-3 "
			+ "audience-coughs end-act-3 pearl-enters setup-act-4 begin-act begin-act-4 setup-skeleton").Split(' ');
		// Distinct gives each name one listener, so the repeated cues in the list are not doubled
		// when heard.
		List<string> heard = Heard(cues.Distinct().ToArray());
		Took(21.2f, () => heard.Contains("begin-act"));
		Assert.Equal((0.5f, 1f), (Lights.mainLightLevel, Lights.jukeboxLightLevel));
		Host.Run(0.2f);
		// The group looked at since the start waited for the act.
		Assert.Equal(Hi, Box.text.text);
		for (int act = 1; act < 4; act++)
		{
			EventManager.TriggerEvent("end-act");
			Host.Step(3);
			// Three frames after end-act the subtitle box's alpha is 0.
			Assert.Equal(0, Box.box.renderer.material.GetFloat("_Alpha"));
			// Each round waits up to 25 s for one more begin-act than the number of acts ended so
			// far.
			Assert.True(Host.RunUntil(() => heard.Count(h => h == "begin-act") > act, 25));
		}
		EventManager.TriggerEvent("skeleton-enters");
		// skeleton-enters finishes the play at once: finished-play is set and the rift box is
		// deactivated.
		Assert.True(state.GetGameVar("finished-play").ToBoolean());
		Assert.False(Box.gameObject.activeSelf);
		Host.Run(5.1f);
		LowerDepthsRiftAttnChar[] cast = LowerDepthsRiftAttn.main.characters;
		// 5.1 s later the first four characters' poi.poi is the fifth character's focus.
		Assert.All(cast.Take(4), c => Assert.Same(cast[4].focus, c.poi.poi));
		// The whole cue order, with its repeats, must match exactly.
		Assert.Equal(cues, heard);
	}

	[Fact]
	public void LevelsDriveTheLightsTheTvTrafficAndTheSpotlight()
	{
		// A fixed seed makes the 300-frame flicker sample the same on every run.
		Random.seed = 1;
		Begun(true);
		Lights.mainLightLevel = 0.5f;
		Transform tv = LowerDepthsRiftTv.main.glow;
		List<float> glows = new List<float>();
		for (int i = 0; i < 300; i++, Host.Step()) glows.Add(Albedo(tv));
		// Flicker, flutter and the scene's level (0.6 to 1, new every second or two).
		Assert.True(glows.Min() >= 0.6f * 0.64f && glows.Max() <= 1 && glows.Max() - glows.Min() > 0.3f);
		LowerDepthsRiftTv.main.intensity = 0;
		Host.Step();
		// With the TV at 0, the main light and the light rig glow both equal mainLightLevel, which
		// is 0.5.
		Assert.Equal((0.5f, 0.5f), (Lights.mainLight.intensity, Albedo(Lights.lightrigGlow)));
		Assert.True(Lights.ambientLight.intensity > 1.5f);
		// Looking down and back leaves the ambient light at its least.
		Look(true, 180);
		Host.Run(3);
		Assert.Equal(0.25f, Lights.ambientLight.intensity, 3);
		// Testing: T drives a car by, a slider sets a level.
		Lights.testing = true;
		Host.Tap(KeyCode.T);
		Host.Run(2);
		// Two seconds after T, the left and right outside glows add up to about 1.
		Assert.Equal(1, Albedo(Lights.outsideGlowLeft) + Albedo(Lights.outsideGlowRight), 2);
		// A control change (status 0xB0) on controller 7 with value 127, the top of MIDI's 0–127
		// range. After 2.1 s timeOfDay is 1 and traffic is 0.
		MidiControl.main.OnMidiMessage(0xB0, 7, 127);
		Host.Run(2.1f);
		Assert.Equal((1f, 0f), (Lights.timeOfDay, Lights.outsideTrafficLevel));
		Lights.SpotlightOn(2);
		Host.Run(1);
		// SpotlightOn(2) has the spot at about 0.5 after one second. The main light is out by 2.1
		// s.
		Assert.Equal(0.5f, Lights.spotLight.intensity, 1);
		Host.Run(1.1f);
		Assert.Equal(0, Lights.mainLight.intensity);
		Lights.SetSpotlight("door", 1, 1);
		Host.Run(1.1f);
		// The spot is at the door 1.1 s after SetSpotlight, and at full intensity 1.1 s after
		// that.
		Assert.Equal(At("door"), Lights.spotLight.transform.position);
		Host.Run(1.1f);
		Assert.Equal(1, Lights.spotLight.intensity);
	}

	[Fact]
	public void SpotlightSetBeforeItsFirstUseComesOnThere()
	{
		Begun(true);
		// Set before the spot is first switched on, it appears at the door on the very next frame.
		Lights.SetSpotlight("door");
		Lights.SpotlightOn(1);
		Host.Step();
		Assert.Equal(At("door"), Lights.spotLight.transform.position);
	}

	[Fact]
	public void LookedAtGroupTalksLineByLineThenEndsTheAct()
	{
		Begun(true, Talk);
		RiftScene.groups[0].triggerActEndingWhenDone = true;
		List<string> heard = Heard("drive-by-left", "drive-by-right", "end-act");
		// The long line is logged once, as soon as the act begins.
		Assert.Single(Host.Log, ">22: " + Long);
		Host.Run(0.1f);
		Assert.Equal(Hi, Box.text.text);
		Assert.Equal(At("harryBubble"), Box.transform.position);
		LowerDepthsRiftSpeechSound voice = LowerDepthsRiftSpeechSound.main;
		Assert.StartsWith("harry", voice.audio.clip.name);
		// Two seconds, a quarter hidden, a tenth for the box to move.
		Took(2.25f, () => Box.text.text.StartsWith(Long));
		// Exactly one of the three listened events has fired by the time Rosa's line shows.
		// end-act has not fired yet.
		Assert.Single(heard);
		Host.Run(1);
		// One second on, the voice has moved to Rosa's bubble and plays rosa1.
		Assert.Equal((At("rosaBubble"), "rosa1"), (voice.transform.position, voice.audio.clip.name));
		// A click cuts the line and halves the pause.
		Host.Tap(KeyCode.Space);
		Took(0.11f, () => heard.Contains("end-act"));
	}

	[Fact]
	public void GroupsTalkInTheirActOnceTheirEventFiredAndInterrupt()
	{
		// Group 0 belongs to act 2, group 1 waits for the door event, and group 2 is an ensemble.
		// B's line carries the activate-ensemble event.
		Play(true, "<c><line>A</line></c>", "<c><line event=\"activate-ensemble\">B</line></c>", "<c><line>C</line><line>C2</line></c>");
		RiftScene.groups[0].act = 2;
		RiftScene.groups[1].waitForEvent = "door";
		RiftScene.groups[2].gameObject.AddComponent<LowerDepthsRiftEnsembleConversation>();
		Begin();
		Look(true, 90);
		Look(true, 180);
		// Before door fires, looking at yaws 90 and 180 brings up no text.
		Assert.Equal("", Box.text.text);
		EventManager.TriggerEvent("door");
		Look(true, 90);
		Assert.Equal("B", Box.text.text);
		// In the pause after B, C interrupts and keeps its line the full two seconds.
		Host.Run(2.1f);
		Look(true, 180);
		Host.Run(1.5f);
		Assert.Equal("C", Box.text.text);
		Host.Run(1);
		Assert.Equal("C2", Box.text.text);
	}

	[Fact]
	public void FlatSubtitleMarksCentresAndFollowsTheBox()
	{
		Begun(false, Talk);
		Host.Run(0.25f);
		LowerDepthsRiftModal modal = LowerDepthsRiftModal.main;
		TextRendererLayer[] layers = modal.text.layers;
		// Each layer holds only its own words: plain, bold, then italic. The other layers' places
		// are kept as spaces and newlines, so together they read as two centred lines.
		Assert.Equal(new[] { "\n          there", "        HARRY:", "\n       Hi" }, layers.Select(l => l.guiText.text));
		// After 0.25 s the box alpha, the glow and the text alpha are all at 1.
		Assert.Equal((1f, 1f, 1f), (modal.box.renderer.material.GetFloat("_Alpha"), Albedo(modal.glow), layers[0].guiText.material.GetColor("_Color").a));
		Assert.Same(modal.boxWithArrow, modal.box.GetComponent<MeshFilter>().sharedMesh);
		Vector3 at = Camera.main.WorldToViewportPoint(modal.box.position);
		// The text sits at the box's viewport point, with z dropped to 0.
		Assert.Equal(new Vector3(at.x, at.y, 0), modal.text.transform.position);
		// The box is 24 pixels wide at this screen height, times 10.
		Assert.Equal(24f / Screen.height * 10, modal.box.localScale.x, 4);
		Vector3 fromEye = modal.transform.position - RiftSightline.main.ray.origin;
		// The modal's scale grows with its distance from the eye, 0.05 × 2 per unit, and it faces
		// along the eye ray.
		Assert.Equal(0.05f * 2 * fromEye.magnitude, modal.transform.localScale.x, 3);
		Assert.True(fromEye.normalized == modal.transform.forward);
		Look(false, 180);
		// Looking away hides both the box and the text.
		Assert.False(modal.box.renderer.enabled || layers[0].guiText.enabled);
	}

	[Fact]
	public void VoicesFadeBetweenTheSpeakersClips()
	{
		Begun(true);
		LowerDepthsRiftSpeechSound voice = LowerDepthsRiftSpeechSound.main;
		voice.Speak("harry");
		Host.Step();
		AudioClip first = voice.audio.clip;
		// The clip is a harry clip, already playing, from a start within 0.02 s of a multiple of 2
		// s.
		Assert.True(first.name.StartsWith("harry") && voice.audio.isPlaying && voice.audio.time % 2 < 0.02f);
		Host.Run(0.5f);
		Assert.Equal(1, voice.audio.volume);
		voice.Speak("harry");
		Host.Run(0.6f);
		// A second Speak for the same speaker moves to a different harry clip within 0.6 s.
		Assert.True(voice.audio.clip != first && voice.audio.clip.name.StartsWith("harry"));
		voice.Speak("lawrence");
		Host.Run(1.1f);
		Assert.False(voice.audio.isPlaying);
		// After switching to lawrence, the source is stopped by 1.1 s and has moved to Lawrence's
		// bubble.
		Assert.Equal(At("lawrenceBubble"), voice.transform.position);
	}

	[Fact]
	public void LinesTurnLooksAndStartSwigs()
	{
		Begun(true, "<c><line looks=\"harry:rosa,rosa:harry\" swigs=\"harry\">Hm</line></c>");
		LowerDepthsRiftAttnChar[] cast = LowerDepthsRiftAttn.main.characters;
		// The looks attribute turns Harry to Rosa and Rosa to Harry. Harry's poi is disabled while
		// he swigs.
		Assert.True(cast[0].poi.poi == cast[1].focus && cast[1].poi.poi == cast[0].focus && cast[0].poi.disabled);
		AnimationState swig = cast[0].poi.animation["HarrySwig"];
		Assert.Equal(50, swig.layer);
		Host.Run(0.1f);
		// The swig, on layer 50, is part way in at 0.1 s, fully weighted at 1.1 s, and off by 2.05
		// s, when the poi is enabled again.
		Assert.InRange(swig.weight, 0.3f, 0.7f);
		Host.Run(1);
		Assert.Equal(1, swig.weight);
		Host.Run(0.95f);
		Assert.False(swig.enabled || cast[0].poi.disabled);
	}

	[Fact]
	public void KeysSetVolumeLockReloadAndInDebugJumpActs()
	{
		Begun(true);
		GameSettings.main.volume = 0.95f;
		Host.Tap(KeyCode.Equals);
		Assert.Equal(1, GameSettings.main.volume);
		foreach (KeyCode key in new[] { KeyCode.Minus, KeyCode.Underscore, KeyCode.KeypadMinus, KeyCode.Plus, KeyCode.KeypadMinus }) Host.Tap(key);
		// Taken together, these five taps bring the volume three tenths down from 1.
		Assert.Equal(0.7f, GameSettings.main.volume, 4);
		Host.Tap(KeyCode.L);
		Assert.False(Screen.lockCursor);
		List<string> heard = Heard("begin-act", "end-act-2", "skeleton-enters");
		Host.Tap(KeyCode.Q);
		RiftScene.stage.GetComponent<LowerDepthsRiftTest>().debug = true;
		foreach (KeyCode key in new[] { KeyCode.Q, KeyCode.Alpha2, KeyCode.Alpha5 }) Host.Tap(key);
		Assert.Equal(4, LowerDepthsRiftDialogManager.main.currentAct);
		// The whole run of taps fires just these three events in this order and leaves the dialog
		// at act 4.
		Assert.Equal(new[] { "begin-act", "end-act-2", "skeleton-enters" }, heard);
		GameObject stage = RiftScene.stage;
		Host.Press(KeyCode.R);
		Host.Run(0.6f);
		Host.Release(KeyCode.R);
		Host.Run(0.5f);
		// A Unity object tests false once it has been destroyed. Held for 0.6 s, R leaves the
		// stage in place.
		Assert.True(stage);
		Host.Press(KeyCode.R);
		Host.Run(1.1f);
		Host.Release(KeyCode.R);
		// Held past a second, R destroys the stage. A new stage is loaded with the cursor locked
		// again.
		Assert.False(stage);
		Assert.True(RiftScene.stage && Screen.lockCursor);
	}
}
