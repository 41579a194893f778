/*
 * Tests for the boot level and the title card scripts. They cover boot applying the saved volume
 * and hiding the cursor, the opening title leading to the act menu, the end-of-act cards, the
 * demo-end cards, and the TextRenderer's layering, wrapping and clipping. Each timing is checked
 * just before and just after the expected change.
 */
using System;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	[Fact]
	public void BootLoadsTheSettingsAndHidesTheCursor()
	{
		PlayerPrefs.SetFloat("volume", 0.25f);
		Levels.RegisterAll();
		Host.LoadLevel(Levels.First);
		Host.Step();
		Assert.Equal(0.25f, GameSettings.main.volume);
		Assert.Equal(MouseCursorState.Hide, InputManager.main.CurrentMouseState.CursorState);
		Assert.False(Screen.showCursor);
	}

	[Fact]
	public void OpeningTitleShowsClearsAndLoadsTheActMenu()
	{
		Levels.RegisterAll();
		Host.LoadLevel(Levels.First);
		Host.Run(1.9f);
		Assert.Equal("", Shown());
		Host.Run(0.2f);
		// The title is hidden at 1.9 s and shows at 2.1 s. It has cleared by 4.1 s, and the act
		// menu is loaded by 5.1 s.
		Assert.Equal("KENTUCKY\nROUTE\nZERO", Shown());
		Host.Run(2f);
		Assert.Equal("", Shown());
		Assert.Equal(Levels.First, Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal("ActSelectionScreen", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(typeof(EndSceneTitleText), "END\nOF\nACT I")]
	[InlineData(typeof(EndSceneActTwoTitleText), "END\nOF\nACT II")]
	public void EndOfActCardFollowsThePauseLength(Type card, string title)
	{
		GameObject go = Levels.Root("Title");
		Component script = go.AddComponent(card);
		Set(script, "headingTextRenderer", Levels.Text(go));
		Set(script, "pauseLength", 4f);
		Levels.Wake();
		Host.Run(1.9f);
		Assert.Equal("", Shown());
		Host.Run(0.2f);
		Assert.Equal(title, Shown());
		// With pauseLength 4, the card holds from 2.1 s to 9.9 s and is gone at 10.1 s. The menu
		// loads between 13.9 s and 14.1 s.
		Host.Run(7.8f);
		Assert.Equal(title, Shown());
		Host.Run(0.2f);
		Assert.Equal("", Shown());
		Host.Run(3.8f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("ActSelectionScreen", Application.loadedLevelName);
	}

	[Fact]
	public void DemoEndShowsThreeCardsThenQuits()
	{
		GameObject go = Levels.Root("Title");
		go.AddComponent<IGFDemoEnd>().headingTextRenderer = Levels.Text(go);
		Levels.Wake();
		string[] expected = { "THIS IS THE\nEND OF\nTHE DEMO", "", "THANK YOU\nFOR PLAYING", "", "ACT I:\nDECEMBER 2012", "" };
		float[] until = { 5, 6, 10, 11, 16, 18 };
		for (int i = 0; i < until.Length; i++)
		{
			// Each pass runs to 0.1 s before its own time, checks, then runs 0.2 s past it. So the
			// card checked is the one just before each switch, for example the first card at 4.9
			// s.
			Host.Run(until[i] - 0.1f - Time.time);
			Assert.Equal(expected[i], Shown());
			Host.Run(0.2f);
		}
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TextRendererLayersWrappingAndClipping()
	{
		GameObject go = Levels.Root("Text");
		TextRenderer text = Levels.Text(go, "*");
		Levels.Wake();
		text.Parse("*CONWAY*: ");
		text.Parse("Hi");
		Assert.True(text.IsToken('*'));
		// Text between '*' marks goes to layer 1. Layer 0 keeps its place as spaces, and a second
		// Parse appends to the same line.
		Assert.Equal("      : Hi", text.layers[0].guiText.text);
		Assert.Equal("CONWAY", text.layers[1].guiText.text);

		text.columnWidth = 10;
		text.SetText("one two three four");
		Assert.Equal("one two\nthree four", text.layers[0].guiText.text);
		// Ten columns at 16 pixels each, as a fraction of the screen width.
		Assert.Equal(10 * 16f / Screen.width, text.CurrentWidth, 5);
		text.SetClipHeight(0.5f - text.LineHeight / 2);
		// Clipping half a line below centre removes the first line but keeps its newline.
		Assert.Equal("\nthree four", text.layers[0].guiText.text);
		Assert.Throws<TextRendererParseException>(() => text.Parse("\t"));
	}
}
