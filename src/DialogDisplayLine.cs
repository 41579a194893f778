/*
 * Builds a plain typed dialog line: it interpolates, trims and wraps non-empty text, then
 * instantiates a text renderer limited to the dialog column width.
 */
using System;
using UnityEngine;

public class DialogDisplayLine : BaseDialogDisplayObject {
	public DialogDisplayLine(string text, Action textCompleteCallback){
		//Do some cleanup and replacing to handle dialog nicely
		if (text.Length > 0) {
			text = TextUtils.InterpolateGameVariables (text);
			text = TextUtils.InterpolateGameVariablesFromXml (text);
			text = TextUtils.TrimLines(text);
			text = TextUtils.WrapText(text, DialogManager.MAX_COLUMNS);
		}
		this.text = text;
		this.textCompleteCallback = textCompleteCallback;
		textRenderer = (GameObject.Instantiate (GUIManager.instance.dialogTextRendererPrefab) as GameObject).GetComponent<TextRenderer>();
		textRenderer.columnWidth = DialogManager.MAX_COLUMNS;
	}

}
