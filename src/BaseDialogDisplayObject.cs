using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for a dialog line or button that reveals its text one character at a time.
/// </summary>
public class BaseDialogDisplayObject {
	public static float speedScale = 0.2f;
	
	public float offset; //used for keeping track of how long this text and all text before it is so floating text can be offset accordingly.
	protected TextRenderer textRenderer;
	protected Action textCompleteCallback;

	public string text;
	public bool textComplete;

	private string currentText = string.Empty;
	private int textIndex;
	private float timer;
	private bool positionInitialized;
	private float timeToNextCharacter;
	protected Dictionary<char, float> specialCharacterDelays;
	protected List<char> specialSentenceEndingCharacters;
	
	public BaseDialogDisplayObject(){
		//get this from the game settings
		timeToNextCharacter = (1 / GameSettings.main.DialogCharactersPerSecond);
		specialCharacterDelays = new Dictionary<char, float>();
		//This is how we slow down users for reading the text.
		specialCharacterDelays['.'] = 10;
		specialCharacterDelays['?'] = 10;
		specialCharacterDelays['!'] = 10;
		specialCharacterDelays[','] = 10;
		specialCharacterDelays[';'] = 3;
		specialSentenceEndingCharacters = new List<char>();
		// Closing characters that follow punctuation take over that punctuation's extra delay.
		specialSentenceEndingCharacters.Add(')');
		specialSentenceEndingCharacters.Add('"');
	}

	public virtual TextRenderer GetTextRenderer(){
		return textRenderer;
	}

	public void DisplayTextInstantly(){
		TextRenderer textRenderer = GetTextRenderer ();
		textRenderer.Clear();
		textRenderer.Parse (text);
		currentText = text;
		textComplete = true;

		//Call action if it is defined.
		if (textCompleteCallback != null) {
			textCompleteCallback ();
		}
	}
	
	/// <summary>
	/// Text and renderer are captured now, so a later change to this.text does not change what
	/// appears. Clear runs before Parse so characters already typed are not shown twice.
	/// </summary>
	public IEnumerator DelayedDisplayTextInstantly(float delay){
		//grab these values so we are working with the values they were when this original function was called.
		TextRenderer textRenderer = GetTextRenderer ();
		string text = this.text;
		Action innerAction = delegate {
			//only do it if the textRenderer still exists
			if (textRenderer != null) {
				textRenderer.Clear();
				textRenderer.Parse (text);
				currentText = text;
				textComplete = true;
				//Call action if it is defined.
				if (textCompleteCallback != null) {
					textCompleteCallback ();
				}
			}
		};
		return TimeUtils.Delay (innerAction, delay);
	}
	
	//Actually gets the characters appearing. Returns false when done.
	public bool AdvanceText(){
		if (textComplete) {
			return false;
		}
		timer += Time.deltaTime; 
		// A loop, so a long frame can reveal several characters; the remainder carries over in
		// timer.
		while (timer >= timeToNextCharacter) {
			timer -= timeToNextCharacter;
			// Completion is only noticed on the tick after the last character, so the callback
			// comes one delay later.
			if (textIndex > (text.Length - 1)) {
				textComplete = true;
				//Call action if it is defined.
				if (textCompleteCallback != null) {
					textCompleteCallback ();
				}
				return true;
			}
			char lastChar = text[textIndex];
			GetTextRenderer().Parse(lastChar.ToString()); 
			currentText += lastChar.ToString();
			textIndex++;
			float baseTime = (1 / GameSettings.main.DialogCharactersPerSecond);
			// Holding the mouse reveals text 8 times faster.
			if(InputManager.main.CurrentMouseState.down){
				baseTime/=8;
			}
			timeToNextCharacter = baseTime;
			char prev = '\0';
			if(textIndex > 1){
				prev = text[textIndex-2];
			}
			char next = '\0';
			if(textIndex < text.Length){
				next = text[textIndex];
			}
			/*Special handling of specific characters */
			//This makes special characters take longer to show (example: a '.' will take longer to produce on screen)
			if(specialCharacterDelays.ContainsKey(lastChar) && !specialSentenceEndingCharacters.Contains(next)){
				timeToNextCharacter+=(baseTime*specialCharacterDelays[lastChar]);
			}
			//If the character is a sentence ending character we add extra time if the previous character is special (example: ',".' will make the '"' wait as if there was just a '.' as well)
			if(specialSentenceEndingCharacters.Contains(lastChar) && specialCharacterDelays.ContainsKey(prev)){
				timeToNextCharacter+=(baseTime*specialCharacterDelays[prev]);
			}
			//This makes tokens appear without delay
			if(GetTextRenderer().IsToken(lastChar)){
				timeToNextCharacter = 0;
			}
		}
		return true;
	}

	public void UpdatePosition(float targetX, float targetY, bool snap = false){
		Vector3 currentPosition = GetTextRenderer().transform.position;
		// After the first placement a line only moves up and glides at speedScale per second; the
		// first call or snap jumps straight to the target.
		if (positionInitialized && !snap) {
			//No moving line up once a new one has been positioned
			if (targetY < currentPosition.y) {
				targetY = currentPosition.y;
			}
			//When they scroll down we move faster
			if(InputManager.main.CurrentMouseState.down){
				targetY = Mathf.MoveTowards (currentPosition.y, targetY, Time.deltaTime * speedScale * 8);
			} else {
				targetY = Mathf.MoveTowards (currentPosition.y, targetY, Time.deltaTime * speedScale);
			}
		} else {
			positionInitialized = true;
		}
		Vector3 newPos = new Vector3(targetX, targetY, currentPosition.z);
		GetTextRenderer ().transform.position = newPos;
	}

	public float AfterPositionOffset {
		get {
			//reserve enough space that we have room for the next entry after this.
			return this.offset + GetTextRenderer().LineHeight * this.TotalLineCount;
		}

	}

	public int TotalLineCount {
		get {
			// Empty text counts as zero lines; otherwise a trailing newline adds one more line.
			if(text.Length == 0){
				return 0;
			}
			return ((text.Split('\n')).Length);
		}
	}
	
	public int CurrentLineCount {
		get {
			// Grows as text is revealed; once complete, including via DisplayTextInstantly, it is
			// the full count.
			if(textComplete){
				return TotalLineCount;
			}
			if(currentText.Length == 0){
				return 0;
			}
			return ((currentText.Split('\n')).Length);
		}
	}
}
