using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share the engine's static state: each starts afresh and fails on an error the game logged.
/// </summary>
public abstract class GameTest : IDisposable
{
	// The save folder follows HOME: each test has its own.
	protected readonly string home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		// The game's own static state that a test may leave behind.
		Actor.suppressAll = false;
		Actor.current = null;
		// .NET's Personal folder is HOME/Documents, and none (so the save lands in the working folder) while that is missing.
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", home);
	}

	public virtual void Dispose()
	{
		Directory.Delete(home, true);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The game state of the first scene, woken, with the save loaded as the menus load it.</summary>
	protected static GameStateManager GameState()
	{
		GameStateManager state = Levels.GameState();
		Levels.Wake();
		SaveGame.LoadOrCreateSaveGame();
		return state;
	}

	/// <summary>The text on screen, one entry per GUIText, TextMesh, label or button.</summary>
	protected static string Shown()
	{
		return string.Join("|", Host.ScreenText());
	}

	/// <summary>
	/// The dialog as a scene holds it: the GUIManager with the prefabs of src/Resources, and the
	/// display with its manager.
	/// </summary>
	protected static DialogManager Dialogs()
	{
		GUIManager gui = Levels.Root("GUIManager").AddComponent<GUIManager>();
		gui.dialogBoxPrefab = (GameObject)Resources.Load("DialogBox");
		gui.dialogTextRendererPrefab = (GameObject)Resources.Load("DialogText");
		gui.dialogTextRendererButtonPrefab = (GameObject)Resources.Load("DialogTextButton");
		GameObject dialog = Levels.Root("Dialog");
		dialog.AddComponent<DialogDisplay>();
		return dialog.AddComponent<DialogManager>();
	}

	/// <summary>An inspector value set as the scene file would.</summary>
	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}
