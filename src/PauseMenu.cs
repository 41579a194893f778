using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Escape pauses the game and shows this menu, drawn with immediate-mode GUI: Resume, Notes and Quit.
/// The notes page lists the notes of the current act whose condition holds. A scene that can be paused
/// has one; a scene change turns it off.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	public static PauseMenu main;

	public Font font;
	public Texture2D transparentTexture;
	public TextAsset notesXmlFile;
	public bool canPause = true;

	[HideInInspector]
	public bool isPaused;
	/// <summary>
	/// The cursor state that resuming goes back to; pausing shows the system cursor.
	/// </summary>
	[HideInInspector]
	public MouseCursorState defaultCursorState = MouseCursorState.Hide;

	private List<GameNote> notes;
	private bool showNotes;
	private GUIStyle titleStyle;
	private GUIStyle optionStyle;

	private void Awake()
	{
		main = this;

		optionStyle = new GUIStyle();
		optionStyle.font = font;
		optionStyle.alignment = TextAnchor.MiddleCenter;
		optionStyle.normal = new GUIStyleState();
		optionStyle.normal.textColor = new Color(0.87f, 0.67f, 0.27f);
		optionStyle.normal.background = transparentTexture;
		optionStyle.hover = new GUIStyleState();
		optionStyle.hover.textColor = new Color(0, 1, 0.53f);
		optionStyle.hover.background = transparentTexture;

		titleStyle = new GUIStyle();
		titleStyle.font = font;
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.normal = new GUIStyleState();
		titleStyle.normal.textColor = new Color(1, 1, 1);
		titleStyle.normal.background = transparentTexture;

		LoadNotes();
	}

	/// <summary>
	/// Each note names its act and condition; each of its lines may have a condition of its own.
	/// </summary>
	private void LoadNotes()
	{
		notes = new List<GameNote>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(notesXmlFile.text);
		foreach (XmlElement noteNode in doc.DocumentElement.SelectNodes("note"))
		{
			GameNote note = new GameNote();
			note.name = noteNode.GetAttribute("name");
			note.act = noteNode.GetAttribute("act");
			note.condition = noteNode.GetAttribute("condition");
			note.textLines = new List<GameNoteTextLine>();
			foreach (XmlElement lineNode in noteNode.SelectNodes("line"))
			{
				GameNoteTextLine line = new GameNoteTextLine();
				line.text = lineNode.InnerText;
				line.condition = lineNode.GetAttribute("condition");
				note.textLines.Add(line);
			}
			notes.Add(note);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (isPaused)
			{
				Resume();
			}
			else if (canPause)
			{
				Pause();
			}
		}
	}

	private void Pause()
	{
		isPaused = true;
		Time.timeScale = 0;
		EventManager.TriggerEvent("pause");
		InputManager.main.CurrentMouseState.CursorState = MouseCursorState.SystemCursor;
	}

	private void Resume()
	{
		isPaused = false;
		showNotes = false;
		Time.timeScale = 1;
		EventManager.TriggerEvent("unpause");
		InputManager.main.CurrentMouseState.CursorState = defaultCursorState;
	}

	/// <summary>
	/// Pauses, if the game is not paused yet, and opens the notes page.
	/// </summary>
	public void ShowNotes()
	{
		if (!isPaused)
		{
			Pause();
		}
		showNotes = true;
	}

	private void OnGUI()
	{
		if (!isPaused) return;

		int topMargin = 128;

		GUILayout.BeginArea(new Rect(0, topMargin, Screen.width, Screen.height - topMargin));
		GUILayout.BeginVertical();

		if (showNotes)
		{
			GUILayout.Label("Notes", titleStyle);
			GUILayout.Label("", titleStyle);

			foreach (GameNote note in notes)
			{
				if (note.act == GameStateManager.main.currentActData.actName && GameStateManager.main.CheckCondition(note.condition, true))
				{
					GUILayout.Label(note.Text, titleStyle);
					GUILayout.Label("", titleStyle);
				}
			}

			DisplayOption("Back", () => { showNotes = false; });
		}
		else
		{
			GUILayout.Label("Paused", titleStyle);
			GUILayout.Label("", titleStyle);

			DisplayOption("Resume", Resume);
			DisplayOption("Notes", () => { showNotes = true; });
			// Time runs again for the fade before quitting.
			DisplayOption("Quit", () => {
				Resume();
				SceneChangeManager.main.Quit();
			});
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	private void DisplayOption(string text, System.Action action)
	{
		if (GUILayout.Button(text, optionStyle))
		{
			action.Invoke();
		}
	}
}
