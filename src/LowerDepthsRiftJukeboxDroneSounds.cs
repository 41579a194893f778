/*
 * Fades in a drone chosen for the act while the player's cursor rests on this object during acts 1
 * to 3, and fades it out after the cursor leaves. begin-act picks the clip for the current act and
 * end-act fades it to silence. Update waits out startTimeout and endTimeout before raising or
 * lowering the target volume, and announces the focus change through events.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class LowerDepthsRiftJukeboxDroneSounds : MonoBehaviour {
	public List<AudioClip> clips;

	public float fadeInMultiplier = 0.1f;
	public float fadeOutMultiplier = 0.5f;
	public float maxVolume = 0.1f;

	private float fadeMultiplier = 1.0f;

	private bool actRunning;
	private bool playingSound;
	private bool havePlayer;

	private bool lockMute;

	private float startTimeout;
	private float endTimeout;

	private float targetVolume;

	private void Start() {
		EventManager.AddEventListener("begin-act", BeginActSound);
		EventManager.AddEventListener("end-act", EndActSound);

		audio.volume = targetVolume = 0;
	}

	private void BeginActSound() {
		if (LowerDepthsRiftDialogManager.main.currentAct < 4) {
			// The clip index is the act minus one, so act 1 plays clips[0].
			audio.clip = clips[LowerDepthsRiftDialogManager.main.currentAct - 1];
			audio.Play();
			targetVolume = 0;
			actRunning = true;

			// The first wait in an act is 4 seconds; each later cursor entry resets it to 1.
			startTimeout = 4;
			endTimeout = 1;
		} else { //There's no interactable chair/thing in Act 4
			audio.Stop();
			actRunning = true;

			// From act 4 on, the volume is held at 0 permanently.
			lockMute = true;
		}
	}

	private void EndActSound() {
		targetVolume = 0;
		actRunning = false;
	}

	private void OnCursorEnter() {
		havePlayer = true;
		startTimeout = 1;
		endTimeout = 1;
	}

	private void OnCursorExit() {
		havePlayer = false;
	}

	private void Update() {
		if (actRunning) {
			if (havePlayer) {
				//Wait a bit for them to settle in before playing
				startTimeout = Mathf.MoveTowards(startTimeout, 0, Time.deltaTime);

				if (startTimeout == 0 && playingSound == false) {
					EventManager.TriggerEvent("sound-focus-jukebox");

					targetVolume = maxVolume;
					fadeMultiplier = fadeInMultiplier;
					playingSound = true;
				}
			}

			if (playingSound && havePlayer == false) {
				//Wait a bit for them to get bored sitting there before stopping
				endTimeout = Mathf.MoveTowards(endTimeout, 0, Time.deltaTime);

				if (endTimeout == 0) {
					EventManager.TriggerEvent("end-sound-focus-jukebox");

					targetVolume = 0;
					fadeMultiplier = fadeOutMultiplier;
					playingSound = false;
				}
			}
		}

		if (lockMute == true) {
			audio.volume = 0;
		} else {
			// Lerp eases toward the target: at 0.1 and 60 frames per second it closes about 0.17%
			// of the gap each frame.
			audio.volume = Mathf.Lerp(audio.volume, targetVolume, Time.deltaTime * fadeMultiplier);
		}
	}
}
