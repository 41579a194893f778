/*
 * Runs branching conversations loaded from XML. LoadAndStartConversation parses the file into a
 * dictionary of DialogScene objects, opens the dialog UI and loads the "intro" scene. LoadScene
 * applies a scene's commands and queues the lines whose conditions hold. DisplayNextLine then
 * shows those lines one by one through DialogDisplay callbacks, and DoEndOfScene offers options,
 * moves on, or shows the end button. Control passes from scene to scene through these callbacks
 * rather than through a loop, sharing the scene dictionary, last speaker and end button text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;

public class DialogManager : MonoBehaviour {
	public static DialogManager instance;

	public static string FIRST_SCENE_NAME = "intro";
	public static string END_SCENE_NAME = "end";
	public static string DEFAULT_END_BUTTON_TEXT = "———×———";
	public static string DEFAULT_MORE_BUTTON_TEXT = "...";
	public static string TRAVEL_SCENE_PREFIX = "travel:";
	public static int MAX_COLUMNS = 61;
	public static int CHARACTER_WIDTH = 16;

	public bool debugTestDialog = false;

	[HideInInspector]
	public DialogDisplay dialogDisplay;

	Dictionary<string, DialogScene> scenes;
	/// <summary>
	/// Upper-cased name of the last labelled speaker; a following line by the same speaker gets no
	/// label.
	/// </summary>
	string lastSpeakerName;
	string endingEvent = string.Empty;
	/// <summary>
	/// Set by each LoadScene, so the end button shows the endText of the last scene loaded.
	/// </summary>
	string endButtonText = string.Empty;

	void Awake() {
		if (instance) {
			throw new Exception("You should only have one DialogManager component in a scene.");
		} else {
			instance = this;
		}
	}

	void Start() {
		this.SetMaxColumns();
		dialogDisplay = GetComponent<DialogDisplay>();

		if (debugTestDialog) {
			StartCoroutine(TestDialog());
		}
	}

	/// <summary>
	/// A screen 1152 or more pixels wide gets 61 columns; a 1024-wide one gets 41. It runs again at
	/// each conversation start, so a changed resolution is picked up.
	/// </summary>
	void SetMaxColumns() {
		if (Screen.width >= 1152) {
			MAX_COLUMNS = 61;
		}
		else {
			MAX_COLUMNS = 41;
		}
	}

	void LoadConversation(TextAsset conversationXmlFile) {
		scenes = new Dictionary<string, DialogScene>();

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(conversationXmlFile.text);

		if (doc.DocumentElement.Attributes["endingEvent"] != null) {
			endingEvent = doc.DocumentElement.Attributes["endingEvent"].Value;
		}
		else {
			// Reset so an ending event from an earlier conversation does not fire when this one
			// ends.
			endingEvent = string.Empty;
		}

		foreach (XmlNode sceneNode in doc.DocumentElement.SelectNodes("scene")) {
			DialogScene scene = DialogScene.FromXmlNode(sceneNode);
			if (scenes.ContainsKey(scene.name)) {
				throw new Exception("Duplicate scene name: " + scene.name);
			} else {
				scenes[scene.name] = scene;
			}
		}

		if (!scenes.ContainsKey(FIRST_SCENE_NAME)) {
			throw new Exception("Every conversation must have a '" + FIRST_SCENE_NAME + "' scene.");
		}
	}

	void StartConversation(Vector3 focalPoint, int lineCount, bool positionInScreenSpace) {
		this.SetMaxColumns();
		// The intro scene loads only after the UI has been shown, and start-conversation fires
		// once LoadScene returns.
		this.dialogDisplay.ShowDialogUI(focalPoint, delegate() {
			this.LoadScene(FIRST_SCENE_NAME);

			EventManager.TriggerEvent("start-conversation");
		}, lineCount, positionInScreenSpace);
	}

	void ShowEndButton() {
		this.dialogDisplay.DisplaySingleOption(endButtonText, delegate() {
			this.EndConversation();
			InputManager.main.UnClickMouse();
		}, true);
	}

	void LoadScene(string sceneName) {
		if (sceneName == END_SCENE_NAME) {
			this.ShowEndButton();
			return;
		} else if (sceneName.StartsWith(TRAVEL_SCENE_PREFIX)) {
			// Replace strips the prefix wherever it appears, so "travel:harbor" travels to
			// "harbor".
			string destinationSceneName = sceneName.Replace(TRAVEL_SCENE_PREFIX, string.Empty);
			List<DialogOption> options = new List<DialogOption>();
			DialogOption option = new DialogOption("(travel)", sceneName);
			options.Add(option);
			this.dialogDisplay.DisplayOptions(options, delegate(DialogOption chosenOption) {
				this.EndConversation();
				InputManager.main.UnClickMouse();
				SceneChangeManager.main.TravelToScene(destinationSceneName, true, true, true);
			});
			return;
		}
		else if (!scenes.ContainsKey(sceneName)) {
			throw new Exception("No such scene " + sceneName);
		}

		DialogScene scene = scenes[sceneName];
		endButtonText = scene.endText.PadToCenter(MAX_COLUMNS);

		// The goto target is chosen before this scene's setGameVar commands run, so its conditions
		// see the variables as they were on arrival.
		string gotoScene = scene.GetGotoScene();

		scene.SetGameVars();
		scene.TriggerEvents();

		// A matching goto skips this scene's lines and options, but its variables and events have
		// already been applied.
		if(gotoScene != null) {
			LoadScene(gotoScene);
			return;
		}

		// Every line condition is checked here, once, before any line's own event fires.
		Queue<DialogLine> lines = new Queue<DialogLine>(scene.lines.Where(line => GameStateManager.main.CheckCondition(line.condition, true)));

		DisplayNextLine(lines, scene);
	}

	void EndConversation() {
		EventManager.TriggerEvent("end-conversation");

		this.dialogDisplay.HideDialogUI();
		this.lastSpeakerName = string.Empty;

		// Events fire in list order: "a,b" fires a then b. Spaces after commas are not trimmed.
		if (endingEvent != string.Empty) {
			foreach(string endingEventName in endingEvent.Split(',')) {
				EventManager.TriggerEvent(endingEventName);
			}
		}
	}

	/// <summary>
	/// Gives "*NAME*: " only when the speaker changes, so guard, Guard, cook yields "*GUARD*: ",
	/// nothing, "*COOK*: ". Null yields nothing and keeps the last speaker.
	/// </summary>
	string GetSpeakerLabel(string speakerName) {
		if (speakerName == null) {
			return string.Empty;
		}

		speakerName = speakerName.ToUpper();

		if (speakerName != lastSpeakerName) {
			lastSpeakerName = speakerName;
			return "*" + speakerName + "*: ";
		} else {
			return string.Empty;
		}
	}

	string InsertSpeakerLabels(string sourceText) {
		// Each "@name@ " token, trailing space included, becomes a label: "@guard@ Halt" gives
		// "*GUARD*: Halt", or just "Halt" if the guard spoke last.
		Regex speakerRegex = new Regex(@"@(\w+)@ ");

		string result = speakerRegex.Replace(sourceText, 
			m => this.GetSpeakerLabel(m.Groups[1].ToString())
		);

		return result;
	}

	/// <summary>
	/// Every callback captures the same queue, so each call consumes one line. An empty queue goes
	/// straight to the end of the scene with no last line.
	/// </summary>
	void DisplayNextLine(Queue<DialogLine> lines, DialogScene scene) {
		if (lines.Count > 0) {
			DialogLine currentLine = lines.Dequeue();

			string lineText = currentLine.body;

			if (currentLine.speakerName != null) {
				lineText = GetSpeakerLabel(currentLine.speakerName) + lineText;
			}

			if (currentLine.eventToTrigger != string.Empty) {
				EventManager.TriggerEvent(currentLine.eventToTrigger);
			}

			this.dialogDisplay.DisplayText(lineText, delegate() {
				// After the last line, its pause is handled by DoEndOfScene instead.
				if (lines.Count == 0) {
					this.DoEndOfScene(scene, currentLine);
				}
				else if (currentLine.pause) {
					this.dialogDisplay.DisplaySingleOption(DEFAULT_MORE_BUTTON_TEXT.PadToCenter(MAX_COLUMNS), delegate() {
						this.DisplayNextLine(lines, scene);
					}, true);
				}
				else {
					this.DisplayNextLine(lines, scene);
				}
			});
			return;
		}

		this.DoEndOfScene(scene, null);
	}

	/// <summary>
	/// Only the waitForEvent listener sets overrideWait, so a scene waits for its event once and
	/// then continues.
	/// </summary>
	void DoEndOfScene(DialogScene scene, DialogLine lastLine, bool overrideWait = false) {
		if (scene.waitForEvent != null && !overrideWait) {
			EventManager.AddEventListener(scene.waitForEvent, delegate() {
				DoEndOfScene(scene, lastLine, true);
			}, true);
			return;
		}


		if (scene.options.Count > 0) {
			this.dialogDisplay.DisplayOptions(scene.options, delegate(DialogOption option) {
				string replacedText;
				// With insertedText, the option text is not echoed. The speaker is recorded
				// without a label, and an empty insertedText shows nothing.
				if(option.insertedText != null) {
					if(option.speakerName != null) {
						lastSpeakerName = option.speakerName.ToUpper();
					}
					else {
						lastSpeakerName = string.Empty;
					}

					if (option.insertedText == string.Empty) {
						replacedText = string.Empty;
					}
					else {
						replacedText = option.insertedText + "\n\n";
					}
				}
				else {
					replacedText = this.GetSpeakerLabel(option.speakerName) + option.text + "\n\n";
				}

				replacedText = replacedText.InterpolateGameVariables().WrapText(MAX_COLUMNS);

				if(replacedText != string.Empty) {
					this.dialogDisplay.DisplayTextInstantly(replacedText);

				}

				// The variable changes before LoadScene, so the next scene's goto and line
				// conditions see the new value. The option's event fires only after that scene has
				// started.
				if (option.variableChange != null) {
					option.ApplyVariableChange();
				}

				this.LoadScene(option.gotoSceneName);
				if (option.eventName != null) {
					EventManager.TriggerEvent(option.eventName);
				}
				InputManager.main.UnClickMouse();
			});
		}
		else if (scene.nextScene != null) {
			if(scene.nextScene == END_SCENE_NAME) {
				this.ShowEndButton();
			} else {
				// A pause on the last line needs a click before the next scene; otherwise the next
				// scene loads one frame later.
				if (lastLine != null && lastLine.pause) {
					this.dialogDisplay.DisplaySingleOption(DEFAULT_MORE_BUTTON_TEXT.PadToCenter(MAX_COLUMNS), delegate() {
						this.LoadScene(scene.nextScene);
					}, true);
				} else {
					StartCoroutine(TimeUtils.DelayOneFrame(delegate() { this.LoadScene(scene.nextScene); }));
				}
			}
		}
	}

	public static void LoadAndStartConversation(TextAsset conversationXmlFile, Vector3 focalPoint, int dialogLineCount = 0, bool positionInScreenSpace = false, bool hideArrow = false) {
		if (hideArrow) {
			instance.dialogDisplay.HideArrow();
		} else {
			instance.dialogDisplay.ShowArrow();
		}
		instance.LoadConversation(conversationXmlFile);
		instance.StartConversation(focalPoint, dialogLineCount, positionInScreenSpace);
	}

	public static void SetFocalPoint(Vector3 p) {
		if (instance.dialogDisplay == null) { return; }
		instance.dialogDisplay.focalPoint = p;
	}

	IEnumerator TestDialog() {
		yield return null;

		Actor.suppressAll = true;
		if (Marker.main != null) {
			Marker.main.Stop();
			Marker.main.Lock();
		}

		LoadAndStartConversation((TextAsset)Resources.Load("TestConversation"), new Vector3(0.50f, 0.50f, 0f), 0, true);

		// unsuppress after conversation has ended
		EventManager.AddEventListener("end-conversation", delegate() {
			if (Marker.main != null) {
				Marker.main.Unlock(false);
			}
			Actor.suppressAll = false;
		}, false);

		yield return null;
	}
}
