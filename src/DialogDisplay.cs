/*
 * Runs a dialog box that types out text lines and shows clickable options below them. The box is
 * created in Start, so ShowDialogUI, DisplayText and the option methods need Start to have run
 * first. ShowDialogUI sizes the box and fades it in. Each new line is stacked below the lowest
 * existing one by its offset. Each frame, Update advances every line and button, activates the
 * buttons once all of them have finished typing, repositions everything, destroys lines scrolled
 * past the top, and runs any pending click-anywhere action. HideDialogUI clears the lines and
 * buttons, resets the scroll state and fades the box out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DialogDisplay : MonoBehaviour {
	public Vector3 focalPoint;	
	public bool updatePositionConstantly;
	
	public static float newLineDelay = 0.3f;

	/// <summary>
	/// Four pixels as a fraction of screen height, added to the clip height of a line that sits
	/// alone at the top.
	/// </summary>
	private float extraTextHeadrom {
		get {
			return 4f / Camera.main.pixelHeight;
		}
	}
	public string customDisplayLayer = string.Empty;
	/// <summary>
	/// A lineCount of 0 passed to ShowDialogUI falls back to these 6 rows.
	/// </summary>
	private int defaultMaxDialogRows = 6;
	/// <summary>
	/// Line count of the most recently added line, so RePositionDialogLines can keep maxDialogRows
	/// at least that large.
	/// </summary>
	private int currentTextLines;
	private int maxDialogRows;
	private DialogBox dialogBox;
	private List<DialogDisplayLine> lines;
	private List<DialogDisplayButton> buttons;
	/// <summary>
	/// Pixel padding turned into a screen fraction by TextBoxPadding; at 1080 pixels high, 32
	/// pixels gives about 0.03.
	/// </summary>
	private float textPixelPadding = 32f;
	private Vector2 TextBoxPadding {
		get {
			return new Vector2(textPixelPadding / Camera.main.pixelWidth, textPixelPadding / Camera.main.pixelHeight);
		}
	}

	/// <summary>
	/// One-shot action that Update runs on the next click anywhere.
	/// </summary>
	private Action clickAnywhereAction;

	/// <summary>
	/// Rows pushed above the box by scrolling; it only grows until HideDialogUI resets it.
	/// </summary>
	private int excessLines;
	/// <summary>
	/// Line count of lines destroyed after scrolling off, still counted in GetTotalLineCount so the
	/// scroll offset does not jump back down.
	/// </summary>
	private int deletedLinesMakeup;

	private bool positionInScreenSpace;

	/* Initialization */

	void Awake(){
		lines = new List<DialogDisplayLine> ();
		buttons = new List<DialogDisplayButton> ();
	}

	void Start(){
		dialogBox = GUIManager.CreateDialogBox (customDisplayLayer);
		dialogBox.Hide ();
	}

	/* Perma-loop */

	void Update(){
		// Over a copy: a line that finishes without a pause adds the next one from its callback.
		foreach (DialogDisplayLine line in lines.ToArray()) {
			line.AdvanceText();
		}

		// A button's AdvanceText returns true while it is typing and on the frame it finishes, so
		// activation waits until every button returns false.
		bool canShowButtons = true;
		foreach (DialogDisplayButton button in buttons) {
			if(button.AdvanceText()){
				canShowButtons = false;
				break;
			}
		}
		if(canShowButtons){
			foreach (DialogDisplayButton button in buttons) {
				button.Activate();
			}
		}

		// Repositioning first lets the off-screen test below use this frame's positions.
		RePositionDialogLines ();

		//Remove all lines that are off screen
		List<DialogDisplayLine> deletedLines = new List<DialogDisplayLine>();
		foreach(DialogDisplayLine line in lines){
			// A line is removed once its bottom edge is above the box top; with y = 1.0,
			// LineHeight 0.05 and 3 lines, its bottom is at 0.85.
			if((line.GetTextRenderer().transform.position.y - line.GetTextRenderer().LineHeight * line.TotalLineCount) > dialogBox.Top){
				deletedLines.Add(line);
			}
		}
		foreach(DialogDisplayLine deleteLine in deletedLines){
			deletedLinesMakeup+=deleteLine.TotalLineCount;
			GameObject.Destroy(deleteLine.GetTextRenderer().gameObject);
			lines.Remove(deleteLine);
		}

		if(InputManager.main.CurrentMouseState.justClicked){
			if(clickAnywhereAction != null){
				// The field is cleared before the call, so the action can register a new
				// click-anywhere action without it being overwritten.
				Action action = clickAnywhereAction;
				clickAnywhereAction = null;
				action();
			}
		}

		// Only world-anchored boxes follow focalPoint every frame.
		if(!positionInScreenSpace && updatePositionConstantly){
			dialogBox.SetPositionFromWorld(focalPoint);
		}
	}

	/* Display Displaying Dialog (Fadein) */

	public void ShowDialogUI(Vector3 focalPoint, Action onComplete, int lineCount, bool positionInScreenSpace){
		if (lineCount == 0) {
			maxDialogRows = defaultMaxDialogRows;
		} else {
			maxDialogRows = lineCount;
		}

		// Sizes from the current content; with no lines or buttons GetLineHeight is 0, so the box
		// is padding only.
		dialogBox.Width = GetTargetDialogBoxWidth () + TextBoxPadding.x * 2;
		dialogBox.Height = GetTargetDialogBoxHeight () + TextBoxPadding.y * 2;
		StartCoroutine (AnimateShowDialogUI (focalPoint, onComplete, positionInScreenSpace));
	}

	public void DisplayText(string text, Action onCompleteCallback){
		DialogDisplayLine line = new DialogDisplayLine (text, onCompleteCallback);
		line.GetTextRenderer ().SetDisplayLayer (customDisplayLayer);
		// The line's offset is taken before it is added, so it lands below every existing line.
		currentTextLines = line.TotalLineCount;
		line.offset = GetTextBottomOffset ();
		lines.Add (line);
		// Snap passes to every line's UpdatePosition, so all lines jump to their targets on this
		// call.
		RePositionDialogLines (true);
	}

	public void DisplaySingleOption(string label, Action callback, bool clickAnywhere){
		Action buttonCallback = null;
		// With clickAnywhere the button gets no click action and serves only as a label; a click
		// anywhere clears the buttons and runs the callback.
		if(clickAnywhere){
			clickAnywhereAction = delegate {
				ClearButtons();
				callback();
			};
		} else {
			buttonCallback = callback;
		}

		ClearButtons ();
		// The button still types out through Update, and it is also shown in full after speedScale
		// (0.2) seconds.
		StartCoroutine (AddButton (label, buttonCallback).DelayedDisplayTextInstantly(BaseDialogDisplayObject.speedScale));
	}

	public void DisplayOptions(List<DialogOption> options, Action<DialogOption> optionClickCallback){
		ClearButtons ();
		for (int i = 0; i < options.Count; i++) {
			DialogOption option = options [i];
			if(!GameStateManager.main.CheckCondition(option.condition, true)){
				continue;
			}
			// option is declared inside the loop, so each closure captures its own option; the
			// option's own clickAction takes priority over optionClickCallback.
			Action buttonCallback = delegate {
				ClearButtons();
				if(option.clickAction != null){
					option.clickAction();
				} else if(optionClickCallback != null){
					optionClickCallback(option);
				}
			};
			string optionText = option.text;
			if(option.speakerName != null){
				// A speaker name of "guide" gives "*GUIDE*: " followed by the text.
				optionText = "*" + option.speakerName.ToUpper() + "*: " + optionText;
			}
			optionText = TextUtils.InterpolateGameVariables(optionText);
			optionText = TextUtils.WrapText (optionText, DialogManager.MAX_COLUMNS);
			AddButton(optionText, buttonCallback);
		}
	}

	public void HideDialogUI(){
		ClearButtons ();
		ClearLines ();
		currentTextLines = 0;
		excessLines = 0;
		deletedLinesMakeup = 0;
		maxDialogRows = defaultMaxDialogRows;
		StartCoroutine (dialogBox.AnimateFadeOut (DialogBox.dialogBoxFadeTime));
	}

	public void DisplayTextInstantly(string text){
		DialogDisplayLine line = new DialogDisplayLine (text, null);
		line.GetTextRenderer ().SetDisplayLayer (customDisplayLayer);
		currentTextLines = line.TotalLineCount;
		line.offset = GetTextBottomOffset ();
		// The line is completed before it is added, so no callback fires and its CurrentLineCount
		// already equals its TotalLineCount.
		line.DisplayTextInstantly ();
		lines.Add (line);
		RePositionDialogLines (true);
	}

	/* Internal implementation */

	IEnumerator AnimateShowDialogUI(Vector3 focalPoint, Action onComplete, bool positionInScreenSpace){

		//Show dialog box
		this.focalPoint = focalPoint;
		this.positionInScreenSpace = positionInScreenSpace;

		if (positionInScreenSpace) {
			dialogBox.Position = focalPoint;
		} else {
			dialogBox.SetPositionFromWorld (focalPoint);
		}
		// onComplete runs only after the fade-in coroutine has finished.
		yield return StartCoroutine(dialogBox.AnimateFadeIn(DialogBox.dialogBoxFadeTime));
		onComplete ();
	}

	//Returns how far down the text box we should be to start the next line
	float GetTextBottomOffset(){
		float maxOffset = 0;
		foreach (DialogDisplayLine line in lines) {
			if(line.AfterPositionOffset > maxOffset){
				maxOffset = line.AfterPositionOffset;
			}
		}
		return maxOffset;
	}

	float GetTargetDialogBoxHeight(){
		// With 9 lines, 6 rows and a line height of 0.05, the height is 6 * 0.05 = 0.3.
		return Math.Min (GetTotalLineCount (), maxDialogRows) * GetLineHeight ();
	}

	float GetTargetDialogBoxWidth(){
		// Width in characters times pixel width per character, as a fraction of screen width.
		return DialogManager.MAX_COLUMNS * DialogManager.CHARACTER_WIDTH / Camera.main.pixelWidth;
	}

	float GetLineHeight(){
		if(lines.Count > 0){
			return lines[0].GetTextRenderer().LineHeight;
		}
		if(buttons.Count > 0){
			return buttons[0].GetTextRenderer().LineHeight;
		}
		return 0;
	}



	/// <summary>
	/// Counts the typed-so-far lines, so the box grows as text appears, plus deleted lines and
	/// button lines.
	/// </summary>
	int GetTotalLineCount(){
		int count = deletedLinesMakeup;
		foreach (DialogDisplayLine line in lines) {
			count+=line.CurrentLineCount;
		}
		count+=GetTotalButtonLineCount();
		return count;
	}

	int GetTotalButtonLineCount(){
		int count = 0;
		foreach (DialogDisplayButton button in buttons) {
			count+=button.CurrentLineCount;
		}
		return count;
	}

	void ClearButtons(){
		foreach (DialogDisplayButton button in buttons) {
			GameObject.Destroy(button.GetTextRenderer().gameObject);
		}
		buttons.Clear ();
	}

	void ClearLines(){
		foreach (DialogDisplayLine line in lines) {
			GameObject.Destroy(line.GetTextRenderer().gameObject);
		}
		lines.Clear ();
	}

	DialogDisplayButton AddButton(string label, Action callback){
		label = TextUtils.InterpolateGameVariables(label);
		label = TextUtils.WrapText(label, DialogManager.MAX_COLUMNS);
		DialogDisplayButton newButton = new DialogDisplayButton (label, null, callback);
		newButton.GetTextRenderer ().SetDisplayLayer(customDisplayLayer);
		buttons.Add (newButton);
		return newButton;
	}

	void RePositionDialogLines(bool snap = false){
		
		//The max dialog rows should never be smaller than the # of lines that are currently being displayed plus the # of buttons
		maxDialogRows = Math.Max(currentTextLines + GetTotalButtonLineCount(),maxDialogRows);
		dialogBox.Width = GetTargetDialogBoxWidth () + TextBoxPadding.x * 2;
		float dialogBoxTargetHeight = GetTargetDialogBoxHeight () + TextBoxPadding.y * 2;
		// The box never shrinks while shown; it only eases upward, 8 times faster while the mouse
		// is held.
		if (dialogBoxTargetHeight < dialogBox.Height) {
			dialogBoxTargetHeight = dialogBox.Height;
		}
		if(InputManager.main.CurrentMouseState.down){
			dialogBox.Height = Mathf.MoveTowards(dialogBox.Height, dialogBoxTargetHeight, Time.deltaTime * BaseDialogDisplayObject.speedScale * 8);
		} else {
			dialogBox.Height = Mathf.MoveTowards(dialogBox.Height, dialogBoxTargetHeight, Time.deltaTime * BaseDialogDisplayObject.speedScale);
		}
		// With 8 rows against 6 allowed, excessLines becomes 2 and everything shifts up by 2 line
		// heights.
		excessLines = Mathf.Max (excessLines, Math.Max (GetTotalLineCount () - maxDialogRows, 0));
		float scrolledHeight = excessLines * GetLineHeight ();
		bool first = true;
		foreach (DialogDisplayLine line in lines) {
			// A sole first line is placed directly at the top without scrolling or easing, and
			// first stays true, so the first button is also placed directly.
			if(first && lines.Count < 2){
				line.GetTextRenderer().transform.position = new Vector3(dialogBox.Left + TextBoxPadding.x, dialogBox.Top - TextBoxPadding.y, line.GetTextRenderer().transform.position.z);
				line.GetTextRenderer().SetClipHeight(dialogBox.Top - TextBoxPadding.y + extraTextHeadrom);
			} else {
				line.UpdatePosition (dialogBox.Left + TextBoxPadding.x,
				                      dialogBox.Top - TextBoxPadding.y - (line.offset) + scrolledHeight,
				                      snap);
				// Clipping at the padded top hides text that has scrolled above the box.
				line.GetTextRenderer().SetClipHeight(dialogBox.Top - TextBoxPadding.y);
				first = false;
			}
		}

		// Position the buttons where lines end
		float scrolledButtonHeight = 0;
		foreach (DialogDisplayButton button in buttons) {
			if(first){
				button.GetTextRenderer().transform.position = new Vector3(dialogBox.Left + TextBoxPadding.x, dialogBox.Top - TextBoxPadding.y - GetTextBottomOffset() - scrolledButtonHeight + scrolledHeight, button.GetTextRenderer().transform.position.z);
				scrolledButtonHeight += button.TotalLineCount * button.GetTextRenderer().LineHeight;
				first = false;
			} else {
				button.UpdatePosition (dialogBox.Left + TextBoxPadding.x,
				                      dialogBox.Top - TextBoxPadding.y - GetTextBottomOffset() - scrolledButtonHeight + scrolledHeight,
				                      false);
				scrolledButtonHeight += button.TotalLineCount * button.GetTextRenderer().LineHeight;
			}
		}
	}

	public void HideArrow(){
		dialogBox.showArrow = false;
		// ShowArrow only sets the flag and leaves the triangle's alpha unchanged.
		dialogBox.triangle.renderer.material.SetFloat ("_Alpha", 0);
	}

	public void ShowArrow(){
		dialogBox.showArrow = true;
	}
}
