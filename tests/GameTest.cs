using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share the engine's static state: each starts afresh and fails on an error the game logged.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
	}

	public virtual void Dispose()
	{
		Assert.Empty(Host.Errors);
	}

	/// <summary>The text on screen, one entry per GUIText, TextMesh, label or button.</summary>
	protected static string Shown()
	{
		return string.Join("|", Host.ScreenText());
	}

	/// <summary>An inspector value set as the scene file would.</summary>
	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}
