/*
 * Holds one scene parsed from an XML scene element: its lines, options, goto, setGameVar and
 * triggerEvent commands, and the names of its next scene and awaited event. DialogManager first
 * asks it for a goto target, then runs its variable and event commands, then shows its lines.
 */
using System.Collections.Generic;
using System.Xml;

class DialogScene {
	public string name;
	public string nextScene;
	public string endText;
	/// <summary>
	/// Event the scene waits for after its lines, before it offers options or moves on.
	/// </summary>
	public string waitForEvent;

	public List<DialogOption> options;
	public List<DialogGotoCommand> gotoCommands;
	public List<DialogSetGameVarCommand> setGameVarCommands;
	public List<DialogTriggerEventCommand> triggerEventCommands;
	public List<DialogLine> lines;

	public DialogScene(string name) {
		this.name = name;
		this.options = new List<DialogOption>();
		this.gotoCommands = new List<DialogGotoCommand>();
		this.setGameVarCommands = new List<DialogSetGameVarCommand>();
		this.triggerEventCommands = new List<DialogTriggerEventCommand>();
		this.lines = new List<DialogLine>();
	}

	public void SetGameVars() {
		foreach (DialogSetGameVarCommand command in setGameVarCommands) {
			command.Run();
		}
	}

	public void TriggerEvents() {
		foreach (DialogTriggerEventCommand command in triggerEventCommands) {
			command.Run();
		}
	}

	/// <summary>
	/// Returns the first goto whose condition holds or that has none. An unconditional goto ends
	/// the search, so gotos after it are never reached. Returns null when none match.
	/// </summary>
	public string GetGotoScene() {
		foreach(DialogGotoCommand command in gotoCommands) {
			if (command.condition != null) {
				if (GameStateManager.main.CheckCondition(command.condition)) {
					return command.sceneName;
				}
			} else {
				return command.sceneName;
			}
		}
		return null;
	}

	public static DialogScene FromXmlNode(XmlNode sceneNode) {
		// Children are grouped by kind; order is kept within each kind, not across kinds.
		DialogScene scene = new DialogScene(sceneNode.Attributes["name"].Value);

		if (sceneNode.Attributes["nextScene"] != null) {
			scene.nextScene = sceneNode.Attributes["nextScene"].Value;
		}

		if (sceneNode.Attributes["endText"] != null) {
			scene.endText = sceneNode.Attributes["endText"].Value;
		} else {
			// Without endText, the end button shows the default end button text.
			scene.endText = DialogManager.DEFAULT_END_BUTTON_TEXT;
		}

		if (sceneNode.Attributes["waitForEvent"] != null) {
			scene.waitForEvent = sceneNode.Attributes["waitForEvent"].Value;
		}

		foreach (XmlNode optionNode in sceneNode.SelectNodes("option")) {
			scene.options.Add(DialogOption.FromXmlNode(optionNode));
		}

		foreach (XmlNode gotoNode in sceneNode.SelectNodes("goto")) {
			scene.gotoCommands.Add(DialogGotoCommand.FromXmlNode(gotoNode));
		}

		foreach (XmlNode setGameVarNode in sceneNode.SelectNodes("setGameVar")) {
			scene.setGameVarCommands.Add(DialogSetGameVarCommand.FromXmlNode(setGameVarNode));
		}

		foreach (XmlNode triggerEventNode in sceneNode.SelectNodes("triggerEvent")) {
			scene.triggerEventCommands.Add(DialogTriggerEventCommand.FromXmlNode(triggerEventNode));
		}

		foreach (XmlNode lineNode in sceneNode.SelectNodes("line")) {
			scene.lines.Add(DialogLine.FromXmlNode(lineNode));
		}

		return scene;
	}
}
