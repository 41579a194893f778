/*
 * Holds one choice offered at the end of a dialog scene. It is built either from an XML option
 * element naming a goto scene and optional extras, or from code with a click action.
 */
using System;
using System.Xml;

public class DialogOption {
	public string text;
	public string insertedText;
	public string gotoSceneName;
	public string speakerName;

	public string condition;
	public string eventName;
	public string variableChange;

	public Action clickAction;

	public DialogOption(string text, string gotoSceneName) {
		this.text = text;
		this.gotoSceneName = gotoSceneName;
	}

	public DialogOption(string text, Action clickAction) {
		this.text = text;
		this.clickAction = clickAction;
	}

	/// <summary>
	/// goto is the only required attribute. The text is the element's inner text, and any absent
	/// attribute leaves its field null.
	/// </summary>
	public static DialogOption FromXmlNode(XmlNode dialogOptionNode) {
		if (dialogOptionNode.Attributes["goto"] == null) {
			throw new Exception("Option '" + dialogOptionNode.InnerText + "' missing 'goto' attribute.");
		}

		DialogOption result = new DialogOption(dialogOptionNode.InnerText, dialogOptionNode.Attributes["goto"].Value);

		if (dialogOptionNode.Attributes["condition"] != null) {
			result.condition = dialogOptionNode.Attributes["condition"].Value;
		}

		if (dialogOptionNode.Attributes["speaker"] != null) {
			result.speakerName = dialogOptionNode.Attributes["speaker"].Value;
		}

		if (dialogOptionNode.Attributes["insertedText"] != null) {
			result.insertedText = dialogOptionNode.Attributes["insertedText"].Value;
		}

		if (dialogOptionNode.Attributes["event"] != null) {
			result.eventName = dialogOptionNode.Attributes["event"].Value;
		}

		if (dialogOptionNode.Attributes["variableChange"] != null) {
			result.variableChange = dialogOptionNode.Attributes["variableChange"].Value;
		}

		return result;
	}

	public void ApplyVariableChange() {

		// Splits "name=value" on '=': "door=open" sets door to open, and with "a=b=c" the value is
		// just b.
		string variableName = variableChange.Split('=')[0];
		string value = variableChange.Split('=')[1];

		GameStateManager.main.SetGameVar(variableName, value, true);
	}
}
