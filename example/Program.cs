using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays the engine player's part for the game's scripts. It loads the first scene, runs
/// the frame loop, prints what the screen shows whenever it changes, and takes input lines: the text
/// of a button to click (once it shows) or a key to press. It ends when the game quits, or a few
/// seconds after its input ends.
/// </summary>
public static class Program
{
	const float ButtonWait = 30f, AfterInput = 10f;

	public static int Main()
	{
		var input = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) input.Add(line);
			input.CompleteAdding();
		}) { IsBackground = true }.Start();
		bool realTime = !Console.IsInputRedirected;

		Host.OnLog = line => Say("log: " + line);
		Levels.RegisterAll();
		Host.LoadLevel(Levels.First);
		Say("level: " + Application.loadedLevelName);

		string level = Application.loadedLevelName, pending = null;
		List<string> shown = new List<string>();
		float pendingSince = 0, inputEnded = -1;
		DateTime wallStart = DateTime.Now;
		while (!Host.QuitRequested)
		{
			if (realTime)
			{
				double ahead = Time.realtimeSinceStartup - (DateTime.Now - wallStart).TotalSeconds;
				if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
			Host.Step();
			if (Application.loadedLevelName != level)
			{
				level = Application.loadedLevelName;
				Say("level: " + level);
			}
			List<string> screen = Host.ScreenText();
			if (!screen.SequenceEqual(shown))
			{
				shown = screen;
				Say("screen:" + string.Concat(screen.Select(s => "\n  " + s.Replace("\n", "\n  "))));
			}

			// Waits count unscaled time, which runs on while the game is paused.
			float now = Time.realtimeSinceStartup;
			if (pending == null && input.TryTake(out pending)) pendingSince = now;
			if (pending != null && Take(pending.Trim(), screen, now - pendingSince)) pending = null;
			if (pending == null && input.IsCompleted)
			{
				if (inputEnded < 0) inputEnded = now;
				else if (now - inputEnded > AfterInput) break;
			}
		}
		Say(Host.QuitRequested ? "the game quit" : "input ended");
		return 0;
	}

	// A button's text clicks it once it is on screen; a key's name presses that key for a frame.
	static bool Take(string line, List<string> screen, float waited)
	{
		if (line == "") return true;
		if (screen.Contains("[" + line + "]"))
		{
			Say("click: " + line);
			Host.Click(line);
			return true;
		}
		try
		{
			KeyCode key = Host.KeyFromName(line);
			Say("key: " + line);
			Host.Tap(key);
			return true;
		}
		catch (ArgumentException)
		{
			if (waited < ButtonWait) return false;
			Say("no button or key: " + line);
			return true;
		}
	}

	static void Say(string text)
	{
		Console.WriteLine("[" + Time.time.ToString("0.00") + " s] " + text);
	}
}
