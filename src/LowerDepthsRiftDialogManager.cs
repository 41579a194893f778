/*
 * Single instance that drives the subtitle modal through each act. It holds the active and queued
 * conversations, times how long each line is shown and the pause between lines, and writes text to
 * either the Rift modal or the flat-screen modal, as the input selector chooses. A conversation
 * arriving before an act begins is queued; during an act it interrupts the current one. Update
 * counts the display time, hides the subtitle and pauses, and then AdvanceText shows the next line
 * or ends the conversation. The begin-act and end-act events start and stop this loop and step
 * currentAct forward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LowerDepthsRiftDialogManager : MonoBehaviour {
	public static LowerDepthsRiftDialogManager main;

	void Awake() {
		main = this;
	}

	/* === INTERFACE === */

	public int currentAct = 1;

	/// <summary>
	/// Multiplied by a line's count of text lines to give its display time.
	/// </summary>
	public float baseTextDisplayDuration = 2.0f;
	public float baseTextPauseDuration = 0.25f;

	public float subtitleHideDelay = 0.25f;

	/// <summary>
	/// Lower limit on display time, so a short line still stays up at least this long.
	/// </summary>
	public float minTextDisplayDuration = 2.0f;

	/* === IMPLEMENTATION === */

	private float currentTextDisplayDuration;
	private float currentTextPauseDuration;

	private bool running;
	/// <summary>
	/// True during the gap between lines, after the subtitle is hidden and before the next line is
	/// shown.
	/// </summary>
	private bool pausing;
	/// <summary>
	/// Hiding waits for subtitleHideDelay, so a ShowSubtitle(true) in the meantime cancels it.
	/// </summary>
	private bool subtitleHideQueued;
	private float subtitleHideTimer;

	private LowerDepthsRiftConversation activeConversation;
	private LowerDepthsRiftConversation queuedConversation;

	private float textAdvanceTimer;
	private float textPauseTimer;

	private Dictionary<string, LowerDepthsRiftSpeechBubblePosition> speechBubblePositions;

	private Dictionary<string, List<AudioClip>> speakingVoices;

	void Start() {
		Screen.showCursor = false;
		Screen.lockCursor = true;

		speechBubblePositions = new Dictionary<string, LowerDepthsRiftSpeechBubblePosition>();

		currentTextPauseDuration = baseTextPauseDuration;//needs to start 0.25 delay, then each quick press reduces pause duraton by 50%

		GameObject[] speechBubbles = GameObject.FindGameObjectsWithTag("SpeechBubble");

		foreach (GameObject speechBubble in speechBubbles) {
			LowerDepthsRiftSpeechBubblePosition speechBubblePosition = speechBubble.GetComponent<LowerDepthsRiftSpeechBubblePosition>();

			// Keyed by character name; a later bubble with the same name replaces an earlier one.
			speechBubblePositions[speechBubblePosition.characterName] = speechBubblePosition;
		}

		HideModal();

		EventManager.AddEventListener("end-scene", delegate() {
			HideModal();
		});

		EventManager.AddEventListener("begin-act", delegate() {
			running = true;

			// A conversation the player triggered before the act began starts as soon as the act
			// begins.
			if (queuedConversation != null) {
				activeConversation = queuedConversation;
				queuedConversation = null;
				DisplayText(activeConversation.GetLine());
			}

			EventManager.TriggerEvent("begin-act-" + currentAct);
		});
		EventManager.AddEventListener("end-act", delegate() {
			EventManager.TriggerEvent("audience-coughs");

			running = false;

			HideModal();

			EventManager.TriggerEvent("end-act-" + currentAct);

			currentAct++;

			// Clears both slots so nothing from the finished act carries into the next one.
			activeConversation = queuedConversation = null;
		});

		EventManager.AddEventListener("skeleton-enters", delegate() {
			if (LowerDepthsRiftInputSelector.main.useRift == true) {
				LowerDepthsRiftModalRift.main.gameObject.SetActive(false);
			} else {
				LowerDepthsRiftModal.main.gameObject.SetActive(false);
			}
		});

		GameStateManager.main.SetGameVar("started-play", "true");

		//Can't turn off subtitle in Start because LowerDepthsRiftModal uses Awake
		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModal.main.gameObject.SetActive(false);
		} else {
			LowerDepthsRiftModalRift.main.gameObject.SetActive(false);
		}
	}

	private LowerDepthsRiftConversationLine lastLine;

	private void DisplayText(LowerDepthsRiftConversationLine line) {
		// Showing the same line object twice does nothing, so its events and speech do not run
		// again; null is remembered too.
		if (line == lastLine) return;
		lastLine = line;

		if (line == null) {
			ShowSubtitle(false);

			return;
		}

		bool didMove = false;

		// Only a speaker with a registered bubble moves the modal; MoveModal sets the text itself
		// after its delay, so SetText below is skipped.
		if (line.speaker != string.Empty && line.speaker != null && speechBubblePositions.ContainsKey(line.speaker)) {
			didMove = true;

			StartCoroutine(MoveModal(speechBubblePositions[line.speaker].transform.position, line.text));

			if (speechBubblePositions[line.speaker].showArrow) {
				ShowArrow();
			} else {
				HideArrow();
			}
		}

		// With a base of 2.0 and a minimum of 2.0, a one-line line gets 2 seconds and a three-line
		// line gets 6.
		currentTextDisplayDuration = Mathf.Max(minTextDisplayDuration, line.duration);

		if (line.mute == true) {
			Speak(null);
		} else {
			Speak(line.speaker);
		}

		line.RunEvents();

		if (didMove == false) SetText(line.text);

		if (line.text == string.Empty) {
			ShowSubtitle(false);
		} else {
			ShowSubtitle(true);
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.L)) {
			Screen.lockCursor = !Screen.lockCursor;
			Screen.showCursor = !Screen.lockCursor;
		}

		// Outside an act nothing advances, but the L key still toggles the cursor lock.
		if (running == false) return;

		if (subtitleHideQueued == true) {
			subtitleHideTimer += Time.deltaTime;

			if (subtitleHideTimer >= subtitleHideDelay) {
				HideModal();
				subtitleHideQueued = false;
			}
		}

		if (activeConversation == null && queuedConversation == null) return;

		textAdvanceTimer += Time.deltaTime;
		textPauseTimer += Time.deltaTime;

		bool advanceQuick = false;

		// Space or a left click cuts short the remaining display time or pause.
		if ( Input.GetKeyDown( KeyCode.Space ) || Input.GetMouseButtonDown( 0 ) ) advanceQuick = true;

		if (pausing == true) {
			if (textPauseTimer >= currentTextPauseDuration || advanceQuick == true) {
				pausing = false;
				AdvanceText();

				// The pause length goes back to the base value, so only a quick press shortens the
				// next pause.
				currentTextPauseDuration = baseTextPauseDuration;
			}
		} else {
			if (textAdvanceTimer >= currentTextDisplayDuration || advanceQuick == true) {
				textPauseTimer = 0;
				pausing = true;
				ShowSubtitle(false);

				// A quick press halves the coming pause, for example from 0.25 to 0.125 seconds.
				if (advanceQuick == true) currentTextPauseDuration = baseTextPauseDuration / 2;
			}
		}
	}

	private void AdvanceText() {
		textAdvanceTimer = 0;

		// After the last line the conversation ends and the active slot is emptied.
		if (activeConversation.HasMoreLines() == false) {
			activeConversation.DoConversationEnding();
			activeConversation = null;
		} else {
			//new line - check for queued conversations here, since this is where we switch (otherwise we could accidentally switch at the tail end of another line)
			if (queuedConversation != null) {
				if (activeConversation == null || activeConversation.HasMoreLines() == false) {
					activeConversation = queuedConversation;
					queuedConversation = null;
					DisplayText(activeConversation.GetLine());

					return;
				}
			}
			//advance next line
			activeConversation.AdvanceLine();
			DisplayText(activeConversation.GetLine());
		}
	}

	public void EnterConversationTrigger(LowerDepthsRiftConversation conversation) {
		SuggestConversation(conversation);
	}

	public void ExitConversationTrigger(LowerDepthsRiftConversation conversation) {
		if (conversation == queuedConversation) queuedConversation = null;
	}

	private void SuggestConversation(LowerDepthsRiftConversation conversation) {
		if (running == false) {
			queuedConversation = conversation;
			return;
		}

		//allow interruption
		activeConversation = conversation;
		queuedConversation = null;

		DisplayText(activeConversation.GetLine());

		// Resetting the timer and clearing the pause gives the interrupting line its full display
		// time.
		textAdvanceTimer = 0;
		pausing = false;
	}

	private void ShowSubtitle(bool visible) {
		// This only queues the hide; Update hides the modal once subtitleHideTimer reaches
		// subtitleHideDelay.
		subtitleHideQueued = !visible;

		if (visible == true) {
			ShowModal();
		} else {
			subtitleHideTimer = 0;
		}
	}

	private void Speak(string speakerName) {
		LowerDepthsRiftSpeechSound.main.Speak(speakerName);
	}

	public Vector3 GetPositionForSpeaker(string speakerName) {
		return speechBubblePositions[speakerName].transform.position;
	}

	private void HideArrow() {
		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModalRift.main.arrow = false;
		} else {
			LowerDepthsRiftModal.main.arrow = false;
		}
	}

	private void ShowArrow() {
		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModalRift.main.arrow = true;
		} else {
			LowerDepthsRiftModal.main.arrow = true;
		}
	}

	private void HideModal() {
		// Show and hide requests are dropped while MoveModal runs; MoveModal shows the modal
		// itself when it finishes.
		if (modalMoving == true) return;

		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModalRift.main.Hide();
		} else {
			LowerDepthsRiftModal.main.Hide();
		}
	}

	private void ShowModal() {
		if (modalMoving == true) return;

		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModalRift.main.Show();
		} else {
			LowerDepthsRiftModal.main.Show();
		}
	}

	private bool modalMoving;

	private IEnumerator MoveModal(Vector3 newPosition, string newText) {
		// The hide runs before modalMoving is set, so it is not dropped; after 0.1 seconds the
		// text and position change and the modal is shown again.
		HideModal();

		modalMoving = true;

		yield return new WaitForSeconds(0.1f);

		SetText(newText);

		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModalRift.main.transform.position = newPosition;
		} else {
			LowerDepthsRiftModal.main.transform.position = newPosition;
		}

		modalMoving = false;

		ShowModal();
	}

	private void SetText(string text) {
		if (LowerDepthsRiftInputSelector.main.useRift == true) {
			LowerDepthsRiftModalRift.main.text.text = text;
		} else {
			// The flat-screen modal uses asterisks for bold and backticks for italics instead of
			// tags, and centres each line within 24 characters.
			text = text.Replace("<b>", "*");
			text = text.Replace("</b>", "*");

			text = text.Replace("<i>", "`");
			text = text.Replace("</i>", "`");

			string padded = string.Empty;

			string[] textSplit = text.Split("\n"[0]);

			foreach (string t in textSplit) padded += TextUtils.PadToCenter(t, 24) + "\n";

			// Removes the newline added after the last line.
			padded = padded.Trim("\n"[0]);

			LowerDepthsRiftModal.main.text.SetText(padded);
		}
	}
}
