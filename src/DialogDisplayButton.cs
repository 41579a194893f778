/*
 * Builds an option button on a TextRendererButton prefab. It starts inert, with its hover color
 * equal to its normal color and no click action. Activate, which DialogDisplay calls once every
 * button has finished typing, installs the hover color and the stored click action.
 */
using System;
using UnityEngine;

public class DialogDisplayButton : BaseDialogDisplayObject {
	private TextRendererButton textRendererButton;
	private Color optionColor = new Color(0.87f,0.67f,0.27f,1f);
	private Color optionHoverColor = new Color(0f,1f,0.53f,1f);
	private Action clickAction;

	public DialogDisplayButton(string text, Action textCompleteCallback, Action clickAction){
		this.text = text;
		textRendererButton = (GameObject.Instantiate (GUIManager.instance.dialogTextRendererButtonPrefab) as GameObject).GetComponent<TextRendererButton>();
		textRendererButton.columnWidth = DialogManager.MAX_COLUMNS;
		textRendererButton.TextColor = optionColor;
		this.textCompleteCallback = textCompleteCallback;
		this.clickAction = clickAction;
		//We don't apply click action right away so it cannot be accidentally pressed and so it appears non-interactive until ready
		textRendererButton.HoverColor = optionColor;
		textRendererButton.clickAction = null;
	}

	public void Activate(){
		textRendererButton.HoverColor = optionHoverColor;
		textRendererButton.clickAction = clickAction;
	}

	/// <summary>
	/// The base methods reach the renderer through this override, because this class never sets the
	/// base textRenderer field.
	/// </summary>
	public override TextRenderer GetTextRenderer(){
		return textRendererButton;
	}
}
