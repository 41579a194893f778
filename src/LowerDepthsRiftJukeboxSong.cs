/*
 * Starts the song delayBeforePlaying seconds after setup-act-4 and fades its volume up; three
 * seconds after skeleton-enters it slides the pitch down to zero.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LowerDepthsRiftJukeboxSong : MonoBehaviour {
	public float fadeInMultiplier = 0.1f;
	public float fadeOutMultiplier = 0.15f;
	public float maxVolume = 0.25f;
	public float delayBeforePlaying = 1f;

	private float targetPitch = 1;
	private float fadeMultiplier = 1.0f;

	private float targetVolume;

	private void Start() {
		EventManager.AddEventListener("setup-act-4", PrepareToPlaySong);
		EventManager.AddEventListener("skeleton-enters", EndSong);

		audio.volume = targetVolume = 0;
	}

	private void PrepareToPlaySong() {
		StartCoroutine(TimeUtils.Delay(delegate() {
			audio.Play();
			targetVolume = maxVolume;
			fadeMultiplier = fadeInMultiplier;
		}, delayBeforePlaying));
	}

	private void EndSong() {
		StartCoroutine(TimeUtils.Delay(delegate() {
			targetPitch = 0;
			fadeMultiplier = fadeOutMultiplier;
		}, 3));
	}

	private void Update() {
		// MoveTowards changes the value at a fixed rate, so at 0.1 per second the volume takes 2.5
		// seconds to reach 0.25, and a pitch falling at 0.15 per second takes about 6.7 seconds to
		// reach 0.
		audio.volume = Mathf.MoveTowards(audio.volume, targetVolume, Time.deltaTime * fadeMultiplier);
		audio.pitch = Mathf.MoveTowards(audio.pitch, targetPitch, Time.deltaTime * fadeMultiplier);
	}
}
