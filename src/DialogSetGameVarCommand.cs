/*
 * Sets one game variable, named and valued by a setGameVar element, whenever its scene loads.
 */
using System.Xml;

public class DialogSetGameVarCommand {
	public string variableName;
	public string value;

	public DialogSetGameVarCommand(string variableName, string value) {
		this.variableName = variableName;
		this.value = value;
	}

	public void Run() {
		GameStateManager.main.SetGameVar(this.variableName, this.value, true);
	}

	public static DialogSetGameVarCommand FromXmlNode(XmlNode setGameVarNode) {
		// The name goes to ValidateGameVar while the conversation loads, before any scene runs.
		GameStateManager.main.ValidateGameVar(setGameVarNode.Attributes["name"].Value);
		return new DialogSetGameVarCommand(setGameVarNode.Attributes["name"].Value, setGameVarNode.Attributes["value"].Value);
	}
}
