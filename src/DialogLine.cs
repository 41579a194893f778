/*
 * Holds one parsed dialog line: speaker, body, condition, event and pause flag. FromXmlNode keeps
 * the node's inner XML, markup included, as the body. It defaults the speaker to null and the
 * condition and event to empty strings.
 */
using UnityEngine;
using System.Xml;


public class DialogLine {
	public string speakerName;
	public string body;
	public string condition;
	public string eventToTrigger;
	public bool pause = true;
	
	public DialogLine(string speakerName, string body, string condition, string eventToTrigger, bool pause){
		this.speakerName = speakerName;
		this.body = body;
		this.condition = condition;
		this.pause = pause;
		this.eventToTrigger = eventToTrigger;
	}
	
	public static DialogLine FromXmlNode(XmlNode lineNode){
		string speakerName = null;
		string condition = string.Empty;
		string eventToTrigger = string.Empty;
		bool pause = true;
		if (lineNode.Attributes ["speaker"] != null) {
			speakerName = lineNode.Attributes ["speaker"].Value;
		}
		if (lineNode.Attributes ["condition"] != null) {
			condition = lineNode.Attributes ["condition"].Value;
		}
		if (lineNode.Attributes ["event"] != null) {
			eventToTrigger = lineNode.Attributes ["event"].Value;
		}
		// Only the exact value "false" turns pause off; "False" or any other value keeps it on.
		if (lineNode.Attributes ["pause"] != null && lineNode.Attributes ["pause"].Value == "false") {
			pause = false;
		}
		return new DialogLine (speakerName, lineNode.InnerXml, condition, eventToTrigger, pause);
	}
}
