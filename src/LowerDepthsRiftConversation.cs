/*
 * Loads an XML conversation into formatted lines, controls when the player's cursor can start it,
 * and then steps through its lines on request. Start parses the asset and listens for the optional
 * wait event. OnCursorEnter passes the conversation to the dialog manager only during its act,
 * only after that event, and only before it has ended. The manager then calls GetLine,
 * HasMoreLines and AdvanceLine, and AdvanceLine ends the conversation once it moves past the last
 * line. Each line carries text, a duration, a speaker, and looks, swigs and events taken from its
 * attributes, which run once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LowerDepthsRiftConversation : MonoBehaviour {
	/* === INTERFACE === */

	public int act; //Indicates which act this conversation should appear in
	public TextAsset conversationXML;
	public string waitForEvent = string.Empty;

	public bool triggerActEndingWhenDone;

	/* === IMPLEMENTATION === */

	private bool ended;

	private bool eventHappened;

	private List<LowerDepthsRiftConversationLine> lines;
	private int lineIndex;

	void Start() {
		ParseConversation();

		// OnCursorEnter checks this flag only when waitForEvent is non-empty.
		EventManager.AddEventListener(waitForEvent, delegate() {
			eventHappened = true;
		});
	}

	void OnCursorEnter() {
		if (act != LowerDepthsRiftDialogManager.main.currentAct) return;
		if (waitForEvent != string.Empty && waitForEvent != null && eventHappened == false) return;
		if (ended == true) return;

		LowerDepthsRiftDialogManager.main.EnterConversationTrigger(this);
	}

	public void AdvanceLine() {
		lineIndex++;

		// Moving past the last index marks the conversation ended, so GetLine then returns null.
		if (lineIndex >= lines.Count) DoConversationEnding();
	}

	public void DoConversationEnding() {
		ended = true;

		if (triggerActEndingWhenDone == true) EventManager.TriggerEvent("end-act");
	}

	public bool HasMoreLines() {
		// True while the current line is not the last one: with 3 lines, indexes 0 and 1 give true
		// and index 2 gives false.
		if (lineIndex < lines.Count - 1) return true;

		return false;
	}

	public LowerDepthsRiftConversationLine GetLine() {
		if (ended == true) return null;

		return lines[lineIndex];
	}

	private void ParseConversation() {
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(conversationXML.text);

		lines = new List<LowerDepthsRiftConversationLine>();

		foreach (XmlNode lineXML in xml.DocumentElement.SelectNodes("line")) {
			string combined = string.Empty;

			// Each text line is trimmed so that XML indentation does not reach the subtitle.
			string[] lineTexts = lineXML.InnerText.Split("\n"[0]);

			foreach (string line in lineTexts) {
				string trimmed = line.Trim();

				// The width leaves out the markup brackets; lines wider than 22 are only logged,
				// not wrapped.
				float displayWidth = trimmed.Replace("{", string.Empty).Replace("}", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Length;

				if (displayWidth > 22) Debug.Log(">22: " + trimmed);

				combined += trimmed + "\n";
			}

			// Braces become italic tags and square brackets become bold tags, so "[Name:]" becomes
			// "<b>Name:</b>".
			combined = combined.Replace("{", "<i>").Replace("}", "</i>");
			combined = combined.Replace("[", "<b>").Replace("]", "</b>");

			LowerDepthsRiftConversationLine parsedLine = new LowerDepthsRiftConversationLine(combined.Trim());

			if (lineXML.Attributes["event"] != null) parsedLine.doEvent = lineXML.Attributes["event"].Value;
			if (lineXML.Attributes["looks"] != null) parsedLine.ParseLooks(lineXML.Attributes["looks"].Value);
			if (lineXML.Attributes["swigs"] != null) parsedLine.ParseSwigs(lineXML.Attributes["swigs"].Value);
			if (lineXML.Attributes["speaker"] != null) parsedLine.speaker = lineXML.Attributes["speaker"].Value;
			// The attribute only has to be present; its value is ignored and the line becomes
			// silent.
			if (lineXML.Attributes["mute"] != null) parsedLine.mute = true;

			lines.Add(parsedLine);
		}
	}
}

public class LowerDepthsRiftConversationLine {
	public string text;

	public List<List<string>> looks;
	public List<string> swigs;

	public string doEvent;

	public string speaker;

	public float duration;

	public bool mute;

	public LowerDepthsRiftConversationLine(string text) {
		this.text = text;

		looks = new List<List<string>>();
		swigs = new List<string>();

		// Each text line adds one unit of duration, minus one if the text has a bold label ending
		// in a colon: "<b>Name:</b>" plus one line of speech counts as 1, so with a base of 2.0 it
		// lasts 2 seconds.
		int lineCount = text.Split("\n"[0]).Length;
		if (text.IndexOf(":</b>") != -1) lineCount--;

		duration = lineCount * LowerDepthsRiftDialogManager.main.baseTextDisplayDuration;
	}

	public void ParseLooks(string raw) {
		string[] lookStrings = raw.Split(","[0]);

		// A value such as "a:b,c:d" gives the pairs [a,b] and [c,d]; RunEvents reads the first two
		// entries of each pair.
		foreach (string lookString in lookStrings) looks.Add(new List<string>(lookString.Split(":"[0])));
	}

	public void ParseSwigs(string raw) {
		swigs.AddRange(raw.Split(","[0]));
	}

	private bool eventsHaveRun;

	public void RunEvents() {
		// Events, looks and swigs fire only the first time the line is displayed.
		if (eventsHaveRun) return;
		eventsHaveRun = true;

		if (doEvent != null) {
			string[] split = doEvent.Split(","[0]);

			foreach (string eventName in split) EventManager.TriggerEvent(eventName);
		}

		foreach (List<string> look in looks) LowerDepthsRiftAttn.main.Look(look[0], look[1]);

		foreach (string swig in swigs) LowerDepthsRiftSwig.Swig(swig);
	}
}
