/*
 * Fires a named event when its scene loads, but only if its condition holds.
 */
using System.Xml;

public class DialogTriggerEventCommand {
	public string eventName;
	public string condition;

	public DialogTriggerEventCommand(string eventName, string condition) {
		this.eventName = eventName;
		this.condition = condition;
	}

	public void Run() {
		if (GameStateManager.main.CheckCondition(this.condition, true)) {
			EventManager.TriggerEvent(this.eventName);
		}
	}

	public static DialogTriggerEventCommand FromXmlNode(XmlNode triggerEventNode) {
		string eventName = triggerEventNode.Attributes["name"].Value;
		// An absent condition stays an empty string rather than null, and it is still passed to
		// CheckCondition.
		string condition = string.Empty;

		if (triggerEventNode.Attributes["condition"] != null) {
			condition = triggerEventNode.Attributes["condition"].Value;
		}

		return new DialogTriggerEventCommand(eventName, condition);
	}
}
