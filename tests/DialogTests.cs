/*
 * Drives the dialog system end to end through a simulated host. Scene() builds the managers and
 * loads the GUI manager's prefabs, Go() wakes them, and Talk() wraps scene XML in a <talk> root
 * and starts it at the screen centre. The helpers then wait for text (See), click (Click, More)
 * and steer the mouse onto answer buttons (Point, Answer). Listeners record named events in
 * `heard` so that tests can assert their order. Each test then checks one part of the conversation
 * flow, the box layout, the fader, menus, XML errors and the text helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DialogTests : GameTest
{
	/// <summary>
	/// The closing text that a finished conversation shows; More(End) waits for it and clicks past
	/// it.
	/// </summary>
	const string End = "———×———";
	Cursor cursor;
	GUIManager gui;
	/// <summary>
	/// Events recorded by Listen, in the order they fire.
	/// </summary>
	readonly List<string> heard = new List<string>();

	// A scene that talks: game state, camera, input, cursor, the GUI manager's prefabs, the dialog manager with its display, the overlay.
	void Scene(bool debug = false)
	{
		GameState();
		Levels.MainCamera();
		Levels.Root("_InputManager").AddComponent<InputManager>();
		cursor = Levels.Root("Cursor").AddComponent<Cursor>();
		gui = Levels.Root("GUIManager").AddComponent<GUIManager>();
		gui.dialogBoxPrefab = (GameObject)Resources.Load("DialogBox");
		gui.dialogTextRendererPrefab = (GameObject)Resources.Load("DialogText");
		gui.dialogTextRendererButtonPrefab = (GameObject)Resources.Load("DialogTextButton");
		GameObject d = Levels.Root("Dialog");
		d.AddComponent<DialogDisplay>();
		// With the flag set, the manager starts its own test conversation without any Talk call
		// (see DebugTestConversation).
		d.AddComponent<DialogManager>().debugTestDialog = debug;
		Levels.Root("Overlay").AddComponent<DialogOverlay>();
	}

	void Go()
	{
		Levels.Wake();
		// Pointing and clicking in these tests rely on the game cursor being active before the
		// first step.
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
		Host.Step();
	}

	/// <summary>
	/// Returns whichever DialogBox Unity finds first; the tests assume that only one matters.
	/// </summary>
	static DialogBox Box() { return (DialogBox)Object.FindObjectOfType(typeof(DialogBox)); }

	/// <summary>
	/// For example, Xml("&lt;scene name='intro'/&gt;", " endingEvent='x'") gives "&lt;talk
	/// endingEvent='x'&gt;&lt;scene name='intro'/&gt;&lt;/talk&gt;"; `root` must begin with a
	/// space.
	/// </summary>
	static TextAsset Xml(string scenes, string root = "") { return Host.CreateTextAsset("Talk", "<talk" + root + ">" + scenes + "</talk>"); }

	/// <summary>
	/// Always opens at viewport (0.5, 0.5); rows 0 is passed unless a test sizes the box itself.
	/// </summary>
	static void Talk(string scenes, string root = "", int rows = 0) { DialogManager.LoadAndStartConversation(Xml(scenes, root), new Vector3(0.5f, 0.5f, 0), rows, true); }

	void Listen(params string[] names)
	{
		// Each iteration captures its own `n`, so every listener records its own event name.
		foreach (string n in names) EventManager.AddEventListener(n, () => heard.Add(n));
	}

	/// <summary>
	/// Polls for up to 20 seconds of game time and reports the screen text as the failure message.
	/// </summary>
	static void See(string text) { Assert.True(Host.RunUntil(() => Shown().Contains(text), 20), Shown()); }

	/// <summary>
	/// The steps between press and release let the input manager see both edges.
	/// </summary>
	static void Click()
	{
		Host.MouseDown();
		Host.Step(2);
		Host.MouseUp();
		Host.Step();
	}

	// Clicks anywhere once the "..." or another single option shows.
	static void More(string text = "...")
	{
		See(text);
		Click();
	}

	// Moves the cursor onto the button showing that text.
	TextRendererButton Point(string text)
	{
		See(text);
		// Takes the first button whose layer text contains the string, so the string must be
		// distinctive among the buttons.
		TextRendererButton b = Object.FindObjectsOfType(typeof(TextRendererButton)).Cast<TextRendererButton>().First(x => x.layers.Any(l => l.guiText.text.Contains(text)));
		// A button with no click action yet can't be chosen; the three extra steps let it settle
		// before the cursor is placed.
		Assert.True(Host.RunUntil(() => b.clickAction != null, 5));
		Host.Step(3);
		// The difference is in viewport units; it is scaled by the screen size into pixels to move
		// the real mouse.
		Vector3 v = Camera.main.WorldToViewportPoint(b.transform.Find("Trigger").position) - cursor.screenPosition;
		Host.MoveMouse(Input.mousePosition.x + v.x * Screen.width, Input.mousePosition.y + v.y * Screen.height);
		Host.Step(2);
		return b;
	}

	void Answer(string text)
	{
		Point(text);
		Click();
	}

	/// <summary>
	/// Checks that an actor's "talk" action picks the conversation whose condition holds, that the
	/// box's triangle sits at the position the actor gives, and that the cursor comes back from
	/// screen space afterwards.
	/// </summary>
	[Fact]
	public void TalkToAnActor()
	{
		Scene();
		GameObject go = Levels.Root("Clerk");
		go.transform.position = new Vector3(1, 0, 8);
		Actor clerk = go.AddComponent<Actor>();
		DialogAction talk = go.AddComponent<DialogAction>();
		talk.action = "talk";
		talk.oneTimeOnly = true;
		talk.dialogPosition = go.transform;
		// conway-limp is unset here, so only the "!conway-limp" conversation below applies and
		// "Evening." shows.
		ConditionalConversation limp = new ConditionalConversation { condition = "conway-limp", conversationFile = Xml("<scene name='intro'><line>Limping.</line></scene>") };
		talk.conditionalConversationList = new List<ConditionalConversation> { limp, new ConditionalConversation { condition = "!conway-limp", conversationFile = Xml("<scene name='intro' nextScene='end'><line>Evening.</line></scene>") } };
		Go();
		clerk.Trigger("talk");
		See("Evening.");
		Assert.True(cursor.screenSpace && clerk.suppress);
		// The clerk stands at (1, 0, 8) and the triangle is expected at the viewport point 0.25
		// above it, with z set to 0.
		Vector3 at = Camera.main.WorldToViewportPoint(new Vector3(1, 0.25f, 8));
		Assert.Equal(new Vector3(at.x, at.y, 0), Box().triangle.transform.position);
		More(End);
		Assert.True(Host.RunUntil(() => !cursor.screenSpace, 3));

		// Offered only while one of its conversations holds, unless conditions are ignored.
		talk.conditionalConversationList.RemoveAt(1);
		// Only the conway-limp conversation is left, and its condition fails.
		Assert.False(talk.IsActive);
		talk.debugIgnoreConditions = true;
		Assert.True(talk.IsActive);
	}

	/// <summary>
	/// Runs a three-scene conversation and checks gotos, game variables, events, text cleanup,
	/// speaker labels and the ending events.
	/// </summary>
	[Fact]
	public void RunAConversation()
	{
		Scene();
		Go();
		Listen("start-conversation", "hello", "jumped", "end-conversation", "after", "later");
		// The goto to 'no' is skipped because conway-limp is false, and the goto to 'talk' is
		// taken; even so, the odometer value and the "jumped" event asserted below come from the
		// steps after it.
		Talk(@"<scene name='intro'><goto sceneName='no' condition='conway-limp'/><goto sceneName='talk'/><setGameVar name='odometer' value='9'/><triggerEvent name='jumped'/><line>never</line></scene>
<scene name='talk' nextScene='more'><line speaker='ann' event='hello'>  Hi at <gameVar name='odometer'/> &amp; {odometer}.
   Two.</line><line speaker='ann' pause='false'>Again.</line><line speaker='bob'>Yes.</line></scene>
<scene name='more' nextScene='end' endText='bye'><line condition='conway-limp'>hidden</line><line>Last.</line></scene>", " endingEvent='after,later'");
		// The leading spaces and the indent are trimmed, and both <gameVar> and {odometer} give 9.
		See("Hi at 9 & 9.\nTwo.");
		// "jumped" and the line's "hello" fire before "start-conversation".
		Assert.Equal(new[] { "jumped", "hello", "start-conversation" }, heard);
		More();
		See("Yes.");
		// Speaker names show in upper case; the three-letter filter picks out ANN and BOB.
		Assert.Equal(new[] { "ANN", "BOB" }, Host.ScreenText().Where(t => t.Length == 3));
		More();
		See("Last.");
		// endText 'bye' is expected right-aligned in 32 characters: 29 spaces, then "bye".
		More("bye".PadLeft(32));
		// The root's endingEvent 'after,later' splits into two events that fire after
		// "end-conversation".
		Assert.Equal(new[] { "jumped", "hello", "start-conversation", "end-conversation", "after", "later" }, heard);
		Host.Run(1);
		Assert.Equal("", Shown());
		// A second after the end, the text is gone and the backdrop is hidden.
		Assert.False(Box().backdrop.renderer.enabled);
	}

	/// <summary>
	/// Checks that answers wait for an event, that hidden options stay out, that the hover colour
	/// follows the cursor, and that a chosen answer sets a variable before travelling to another
	/// scene.
	/// </summary>
	[Fact]
	public void AnswerAndTravel()
	{
		Levels.Root("_SceneChangeManager").AddComponent<SceneChangeManager>();
		Scene();
		Go();
		Listen("chose", "end-conversation");
		Talk(@"<scene name='intro' waitForEvent='ready'><line>Well?</line>
<option goto='a' variableChange='conway-limp=true' event='chose' speaker='me'>Limp at {odometer}</option><option goto='a' condition='conway-limp'>Hidden</option><option goto='a'>Stay</option></scene>
<scene name='a'><line>So you limp.</line><option goto='travel:Hotmk' insertedText='We leave.'>Leave</option></scene>");
		See("Well?");
		// waitForEvent='ready' holds the options back for at least a second, until "ready" fires.
		Host.Run(1);
		Assert.DoesNotContain("Limp", Shown());
		EventManager.TriggerEvent("ready");
		TextRendererButton b = Point("Limp at 0");
		Assert.DoesNotContain("Hidden", Shown());
		// The answer under the cursor alone shows the hover colour; off it, every answer shows the text colour.
		Color hover = new Color(0f, 1f, 0.53f, 1f), text = new Color(0.87f, 0.67f, 0.27f, 1f);
		// Only the buttons with click actions are answers; "Hidden" fails its condition, which
		// leaves "Limp at 0" and "Stay".
		TextRendererButton[] answers = Object.FindObjectsOfType(typeof(TextRendererButton)).Cast<TextRendererButton>().Where(x => x.clickAction != null).ToArray();
		Assert.Equal(2, answers.Length);
		Assert.All(answers, a => Assert.Equal(a == b ? hover : text, a.layers[0].guiText.material.GetColor("_Color")));
		Host.MoveMouse(0, 0);
		Host.Step(2);
		Assert.All(answers, a => Assert.Equal(text, a.layers[0].guiText.material.GetColor("_Color")));
		Point("Limp at 0");
		Click();
		// The option's variableChange has set conway-limp to the string "true".
		Assert.Equal("true", GameStateManager.main.GetGameVar("conway-limp").ToString());
		Assert.Equal(new[] { "chose" }, heard);
		See("So you limp.");
		Assert.Contains("ME", Host.ScreenText());
		Answer("Leave");
		See("We leave.");
		// The goto 'travel:Hotmk' option shows its insertedText, then a "(travel)" choice that
		// ends the talk and loads the next level.
		Answer("(travel)");
		Assert.Equal("end-conversation", heard.Last());
		Assert.Equal("Hotmk", GameStateManager.main.GetGameVar("current-scene-name").ToString());
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}

	// The time the screen first shows that text.
	static float At(string text)
	{
		See(text);
		return Time.time;
	}

	/// <summary>
	/// On a 1024×768 screen, checks the box width, the typing pauses around punctuation, faster
	/// typing while the mouse is held, the box height for two rows, and instant display.
	/// </summary>
	[Fact]
	public void TheBoxTypesGrowsAndScrolls()
	{
		Host.SetScreen(1024, 768);
		Scene();
		Go();
		string words = string.Join(" ", Enumerable.Repeat("word", 12));
		Talk(@"<scene name='intro' nextScene='end'><line pause='false'>A."" B, ""C</line><line pause='false'>" + words + "</line><line>Last.</line></scene>", "", 2);
		DialogBox box = Box();
		// The width works out to (41·16 + 64)/1024 = 720/1024 ≈ 0.7031 of the screen, to 4 places.
		Assert.Equal((41 * 16 + 64) / 1024f, box.Width, 4);
		// A pause after a '.' moves to the '"' after it; a ',' keeps its own before ' "'.
		float dot = At("A."), quote = At("A.\""), comma = At("B,");
		Assert.InRange(quote - dot, 0, 0.05f);
		Assert.InRange(At("B, \"") - comma, 0.35f, 0.45f);
		// Holding the button down speeds the typing up: after the first "wo", the rest of the
		// twelve words, wrapped after eight, must show within 0.2–0.3 s.
		Host.MouseDown();
		float start = At("wo");
		Assert.InRange(At(string.Join(" ", Enumerable.Repeat("word", 8)) + "\nword word word word") - start, 0.2f, 0.3f);
		Host.MouseUp();
		See(End);
		Assert.True(Host.RunUntil(() => !Shown().Contains("A."), 5), Shown());
		Host.Run(1);
		// With rows = 2 the height is (2·24 + 64)/768 = 112/768 ≈ 0.1458.
		Assert.Equal((2 * 24 + 64) / 768f, box.Height, 4);
		// Shown at once after some typing, each character shows once.
		var line = new DialogDisplayLine("Hi you", null);
		for (int i = 0; i < 5; i++) line.AdvanceText();
		line.DisplayTextInstantly();
		Assert.Equal("Hi you", line.GetTextRenderer().layers[0].guiText.text);
	}

	/// <summary>
	/// The debug flag starts the built-in conversation, which suppresses all actors until it ends
	/// and sets its own game variable.
	/// </summary>
	[Fact]
	public void DebugTestConversation()
	{
		Scene(true);
		Go();
		See("Evening.");
		Assert.True(Actor.suppressAll);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), Box().triangle.transform.position);
		More();
		Answer("Which way is the river?");
		See("Your odometer says 0; it's ten more.");
		More(End);
		Assert.False(Actor.suppressAll);
		Assert.Equal("true", GameStateManager.main.GetGameVar("test-conversation-asked-the-way").ToString());
	}

	[Fact]
	public void DarkenAndLighten()
	{
		Scene();
		GameObject shade = Levels.Root("Fader");
		shade.AddComponent<MeshRenderer>();
		shade.AddComponent<DialogFader>();
		Go();
		Material m = shade.renderer.material, overlay = Box().overlay.renderer.material;
		Assert.False(shade.renderer.enabled);
		// Each tuple gives an event, how long to run it and the fader alpha expected then; the
		// overlay's _Albedo is expected to mirror it as 1 - alpha, to one decimal place.
		foreach (var (name, seconds, alpha) in new[] { ("dialog-darken-fast", 5f, 0.5f), ("dialog-darken-slow", 15f, 0.5f), ("dialog-darken-instant", 0f, 1f), ("dialog-lighten-fast", 1f, 0.5f), ("dialog-lighten-slow", 2.5f, 0.5f) })
		{
			EventManager.TriggerEvent(name);
			Host.Run(seconds);
			Host.Step();
			// Instant darkening reaches an alpha of 1 at once, which puts the overlay albedo at 0.
			Assert.Equal(alpha, m.GetFloat("_Alpha"), 1);
			Assert.Equal(1 - alpha, overlay.GetFloat("_Albedo"), 1);
		}
		// Instant lightening hides the fader's renderer and puts the albedo back at exactly 1.
		EventManager.TriggerEvent("dialog-lighten-instant");
		Host.Step(2);
		Assert.False(shade.renderer.enabled);
		Assert.Equal(1, overlay.GetFloat("_Albedo"));
	}

	/// <summary>
	/// The overlay's GUITrigger catches clicks only while a conversation runs; even an empty intro
	/// scene turns it on and the end click turns it off.
	/// </summary>
	[Fact]
	public void OverlayCatchesClicksDuringAConversation()
	{
		Scene();
		Go();
		GUITrigger catcher = Object.FindObjectsOfType(typeof(DialogOverlay)).Cast<DialogOverlay>().Single().GetComponent<GUITrigger>();
		Assert.False(catcher.enabled);
		Talk("<scene name='intro' nextScene='end'/>");
		Assert.True(Host.RunUntil(() => catcher.enabled, 1));
		More(End);
		Assert.False(catcher.enabled);
	}

	/// <summary>
	/// Choosing an option that opens another submenu removes the first menu's option objects, which
	/// are named "_menu_option_" plus their text.
	/// </summary>
	[Fact]
	public void MenuShowsASubMenu()
	{
		Scene();
		MenuSet menu = Levels.Root("Menu").AddComponent<MenuSet>();
		Go();
		menu.menuMap = new Dictionary<string, SubMenu> {
			{ "main", new SubMenu { options = { new MenuOption("Go on", () => menu.ShowSubMenu("more")) } } },
			{ "more", new SubMenu { options = { new MenuOption("Back", () => heard.Add("back")) } } } };
		menu.ShowSubMenu("main");
		Answer("Go on");
		Host.Step();
		Assert.Null(GameObject.Find("_menu_option_Go on"));
		Assert.NotNull(GameObject.Find("_menu_option_Back"));
		Answer("Back");
		Assert.Equal("back", heard.Single());
	}

	[Fact]
	public void TextButtonTestScene()
	{
		Scene();
		((GameObject)Object.Instantiate(Resources.Load("DialogTextButton"))).AddComponent<TextButtonTest>();
		Go();
		Answer("Button");
		// The test component is expected to log "da click" when its button is clicked.
		Assert.Contains("da click", Host.Log);
	}

	[Fact]
	public void BadConversationsThrow()
	{
		Scene();
		Go();
		// Each malformed conversation must throw at load, with a message containing the paired
		// text.
		foreach (var (xml, error) in new[] { ("<scene name='intro'/><scene name='intro'/>", "Duplicate scene name: intro"), ("<scene name='hi'/>", "'intro' scene"),
			("<scene name='intro'><option>Hm</option></scene>", "'Hm' missing 'goto'"), ("<scene name='intro'><setGameVar name='nope' value='1'/></scene>", "Unknown game variable 'nope'") })
			Assert.Contains(error, Assert.Throws<Exception>(() => Talk(xml)).Message);
		// A missing nextScene isn't caught at load; it shows up within 2 seconds as a logged error
		// instead.
		Talk("<scene name='intro' nextScene='nowhere'/>");
		Assert.True(Host.RunUntil(() => Host.Errors.Count > 0, 2));
		Assert.Contains("No such scene nowhere", Host.Errors.Single());
		Host.Errors.Clear();
	}

	[Fact]
	public void TextRules()
	{
		GameState();
		// Lines wrap at spaces within 7 characters, and a longer word is cut: "abcdefghij" becomes
		// "abcdefg" and "hij".
		Assert.Equal("one two\nthree\nabcdefg\nhij", "one two three\nabcdefghij".WrapText(7));
		// "ab" in a width of 6 gets (6 - 2)/2 = 2 leading spaces and no trailing ones.
		Assert.Equal("  ab", "ab".PadToCenter(6));
		Assert.Equal("a\nb  c", " a \n\t b  c ".TrimLines());
		// A prefixed name "one:odometer" reads the odometer (0), an unknown variable stays as
		// {nope}, and the entities decode.
		Assert.Equal("<0 & {nope}>", "&lt;<gameVar name=\"one:odometer\" /> &amp; <gameVar name=\"nope\"/>&gt;".InterpolateGameVariablesFromXml());
	}

	[Fact]
	public void OneGUIManagerAScene()
	{
		Scene();
		gui.forceResolution = true;
		gui.resolutionToForce = new ScreenSize(800, 600);
		Levels.Root("Second").AddComponent<GUIManager>();
		Go();
		// The forced 800×600 resolution is applied when the scene wakes.
		Assert.Equal(800, Screen.width);
		// A second GUIManager logs exactly one error.
		Assert.Contains("only have one GUIManager", Host.Errors.Single());
		Host.Errors.Clear();
		DialogBox box = GUIManager.CreateDialogBox("Water");
		// A box made with CreateDialogBox puts its root and its three parts all on layer 4.
		Assert.Equal(new[] { 4, 4, 4, 4 }, new[] { box.gameObject, box.backdrop, box.triangle, box.overlay }.Select(g => g.layer));
		Assert.Equal(0, Box().gameObject.layer);
	}
}
