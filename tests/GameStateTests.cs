/*
 * Runs the game-state layer against a real save file. Variables keyed "act:name" go to and from
 * the XML save. Conditions are parsed from names joined by "+" and negated by "!". Dirty variables
 * are written on a frame step or a level load. The event bus runs listeners in the order they were
 * added, and the persistent-state object outlives level loads. The easing, noise and delay helpers
 * are checked against fixed values, and the tests that read variables start from GameState() so
 * the save is loaded first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class GameStateTests : GameTest
{
	/// <summary>
	/// The save lies under the per-test folder that GameTest points HOME at, so each test reads and
	/// writes its own file.
	/// </summary>
	static string SaveFile() { return Path.Combine(SaveGame.GetSaveFolder(), "save.krz"); }

	/// <summary>
	/// Flattens the save into "act:variable" keys, e.g. &lt;act name="two"&gt;&lt;variable
	/// name="scene-number" value="1"/&gt; becomes "two:scene-number" → "1"; a pair that appears
	/// twice keeps its last value.
	/// </summary>
	static Dictionary<string, string> SavedValues()
	{
		var values = new Dictionary<string, string>();
		XmlDocument doc = new XmlDocument();
		doc.Load(SaveFile());
		foreach (XmlNode act in doc.DocumentElement.SelectNodes("act"))
		{
			foreach (XmlNode v in act.SelectNodes("variable"))
			{
				values[act.Attributes["name"].Value + ":" + v.Attributes["name"].Value] = v.Attributes["value"].Value;
			}
		}
		return values;
	}

	[Fact]
	public void SaveAndLoadTheGame()
	{
		// GameState() loads or creates the save, and the file written then holds one entry per
		// game variable, hence the equal counts.
		GameStateManager state = GameState();
		var saved = SavedValues();
		Assert.Equal(state.gameVariables.Count, saved.Count);
		Assert.Equal("1", saved["two:scene-number"]);

		// A hand-written save with an unknown variable ("custom") and no hotmk-entry-point. The
		// load keeps the unknown one and falls back to "broken-bridge" for the missing one.
		File.WriteAllText(SaveFile(), "<save><act name=\"one\"><variable name=\"odometer\" value=\"42\"/>" +
			"<variable name=\"custom\" value=\"x\"/></act><act name=\"two\"><variable name=\"odometer\" value=\"7\"/></act></save>");
		SaveGame.LoadOrCreateSaveGame();
		Assert.Equal("42", state.GetGameVar("one:odometer").ToString());
		Assert.Equal("x", state.GetGameVar("one:custom").ToString());
		Assert.Equal("broken-bridge", state.GetGameVar("one:hotmk-entry-point").ToString());

		// Resetting act one puts its odometer back to 0 and leaves act two's 7 alone.
		GlobalPersistentState.Get().saveGame.ResetSaveDataForAct("one");
		Assert.Equal("0", state.GetGameVar("one:odometer").ToString());
		Assert.Equal("7", state.GetGameVar("two:odometer").ToString());

		// After Save both acts are on disk: act two's new 8 and act one's reset 0.
		state.SetGameVar("two:odometer", "8", false);
		state.Save();
		Assert.Equal("8", SavedValues()["two:odometer"]);
		Assert.Equal("0", SavedValues()["one:odometer"]);
	}

	[Fact]
	public void VariablesAndConditions()
	{
		GameStateManager state = GameState();
		// With act two current, a bare name means "two:", so "conway-limp" lands on act two and
		// act one's copy stays "false".
		state.currentActData = state.allActData[GameStateManager.Act.ActTwo];
		state.SetGameVar("conway-limp", "true");
		Assert.Equal("true", state.GetGameVar("two:conway-limp").ToString());
		Assert.Equal("false", state.GetGameVar("one:conway-limp").ToString());
		state.SetGameVar("one:met-carrington", "true");
		Assert.Equal("true", state.GetGameVar("one:met-carrington").ToString());
		// An unprefixed get of met-carrington gives null even though one:met-carrington holds
		// "true".
		Assert.Null(state.GetGameVar("met-carrington"));

		// "+" requires every part and "!" negates one part; "nil" reads as false.
		Assert.True(state.CheckCondition("conway-limp+one:met-carrington"));
		Assert.False(state.CheckCondition("conway-limp+!one:met-carrington"));
		Assert.True(state.CheckCondition("!shannon-companion"));
		Assert.False(state.CheckCondition("nil"));
		Assert.True(state.CheckCondition("!nil"));
		// Matching is case-sensitive: "True" does not satisfy the condition.
		state.SetGameVar("shannon-companion", "True");
		Assert.False(state.CheckCondition("shannon-companion"));
		// With the second argument true, an empty or null condition passes, while "nil" still
		// fails.
		Assert.True(state.CheckCondition("", true));
		Assert.True(state.CheckCondition(null, true));
		Assert.False(state.CheckCondition("nil", true));

		// Known names pass; an unknown one throws a plain Exception, the exact type Assert.Throws
		// demands.
		state.ValidateGameVar("odometer");
		Assert.Throws<Exception>(() => state.ValidateGameVar("no-such-variable"));
		Assert.Equal("SCENE 1", state.GetSceneNumberText());
		Assert.Equal("HOTMK", state.GetSceneTitleForLevelName("Hotmk"));
	}

	[Fact]
	public void DirtyVariablesAreSavedUnlessSavingIsOffForTheScene()
	{
		GameStateManager state = GameState();
		Host.RegisterLevel("Next", () => { });
		state.SetGameVar("odometer", "5");
		// A frame step writes the dirty odometer to disk.
		Host.Step();
		Assert.Equal("5", SavedValues()["one:odometer"]);

		// After disable-save, a step no longer writes, but an explicit Save still does. Loading
		// another level (two steps) writes 7 again.
		EventManager.TriggerEvent("disable-save");
		state.SetGameVar("odometer", "6");
		Host.Step();
		Assert.Equal("5", SavedValues()["one:odometer"]);
		state.Save();
		Assert.Equal("6", SavedValues()["one:odometer"]);

		state.SetGameVar("odometer", "7");
		Application.LoadLevel("Next");
		Host.Step(2);
		Assert.Equal("7", SavedValues()["one:odometer"]);
	}

	[Fact]
	public void EventBus()
	{
		// Listeners run in the order they were added. One added during a trigger first runs on the
		// next trigger. "b", added with true, runs only once: the second trigger of "a" fires "b"
		// again and nothing is recorded.
		Host.RegisterLevel("Next", () => { });
		var calls = new List<string>();
		EventManager.AddEventListener("a", () => calls.Add("a1"));
		EventManager.AddEventListener("a", () =>
		{
			calls.Add("a2");
			EventManager.AddEventListener("a", () => calls.Add("a3"));
			EventManager.TriggerEvent("b");
		});
		EventManager.AddEventListener("b", () => calls.Add("b"), true);
		EventManager.TriggerEvent("a");
		Assert.Equal(new[] { "a1", "a2", "b" }, calls);
		calls.Clear();
		EventManager.TriggerEvent("a");
		Assert.Equal(new[] { "a1", "a2", "a3" }, calls);
		// Empty, null and unknown names do nothing; an error logged here would fail the test in
		// Dispose.
		EventManager.TriggerEvent("");
		EventManager.TriggerEvent(null);
		EventManager.TriggerEvent("unknown");

		calls.Clear();
		// A level load drops every listener; ones added afterwards work as before.
		Application.LoadLevel("Next");
		Host.Step();
		EventManager.TriggerEvent("a");
		Assert.Empty(calls);
		EventManager.AddEventListener("a", () => calls.Add("next"));
		EventManager.TriggerEvent("a");
		Assert.Equal(new[] { "next" }, calls);
	}

	[Fact]
	public void PersistentStateSurvivesALevelLoad()
	{
		// The new level builds its own GlobalPersistentState. After two steps, Get still returns
		// the first instance with its field intact, and the copy's object is gone.
		Host.RegisterLevel("Next", () => new GameObject("Copy").AddComponent<GlobalPersistentState>());
		GlobalPersistentState state = GlobalPersistentState.Get();
		state.sceneNameToLoad = "Bureau";
		Application.LoadLevel("Next");
		Host.Step(2);
		Assert.Same(state, GlobalPersistentState.Get());
		Assert.Equal("Bureau", GlobalPersistentState.Get().sceneNameToLoad);
		Assert.Null(GameObject.Find("Copy"));
	}

	[Fact]
	public void EasingNoiseAndDelays()
	{
		// The first two calls fit a start of 2 and a length of 2: t=3 is halfway (5), and t=9
		// holds at the end value 10. 1.5625 equals 10 × 0.25² × (3 − 2 × 0.25), and 7.5 equals 10
		// × (1 − 0.5²).
		Assert.Equal(5f, Lerp.Linear(0, 10, 3, 2, 2));
		Assert.Equal(10f, Lerp.Linear(0, 10, 9, 2, 2));
		Assert.Equal(0f, Lerp.EaseInOut(0, 10, 1, 2, 2));
		Assert.Equal(1.5625f, Lerp.EaseInOut(0, 10, 0.25f), 4);
		Assert.Equal(7.5f, Lerp.EaseOut(0, 10, 0.5f), 4);

		// Two samples, 0 and 1, with wrap-around. At 0.25 the value is a quarter of the way to 1.
		// At 1.25 it is a quarter of the way from sample 1 back to sample 0, giving 0.75, and
		// -0.75 wraps to the same place. Cubic(3) lands on sample 1, since 3 mod 2 is 1.
		Noise1 noise = new Noise1(2);
		noise.samples[0] = 0;
		noise.samples[1] = 1;
		Assert.Equal(0.25f, noise.Linear(0.25f), 4);
		Assert.Equal(0.75f, noise.Linear(1.25f), 4);
		Assert.Equal(0.75f, noise.Linear(-0.75f), 4);
		Assert.Equal(0.5f, noise.Cosine(0.5f), 4);
		Assert.Equal(1f, noise.Cubic(3f), 4);

		GameObject go = new GameObject("Delays");
		MonoBehaviour runner = go.AddComponent<InputManager>();
		var calls = new List<string>();
		// Any MonoBehaviour can run these coroutines. The one-frame delay fires on the first step,
		// and the one-second delay has not fired after a further 0.95 s but has after 0.1 s more.
		runner.StartCoroutine(TimeUtils.Delay(() => calls.Add("later"), 1f));
		runner.StartCoroutine(TimeUtils.DelayOneFrame(() => calls.Add("next frame")));
		Assert.Empty(calls);
		Host.Step();
		Assert.Equal(new[] { "next frame" }, calls);
		Host.Run(0.95f);
		Assert.Single(calls);
		Host.Run(0.1f);
		Assert.Equal(new[] { "next frame", "later" }, calls);
	}
}
