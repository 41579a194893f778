/*
 * Keeps this audio source at the phone and wobbles its pitch from the waves' amplitude and time.
 * That wobble fades as the phone's hidden time rises, while a second wobble driven by hidden time
 * grows. The dial tone's volume follows the squared amplitude.
 */
using UnityEngine;

public class ElkhornMineRemainsShannonPhoneSounds : MonoBehaviour {

	public Transform phoneTransform;
	public AudioSource distortedDialTone;
	public ElkhornMineRemainsWaves waves;
	public ElkhornMineRemainsCellphone phone;
	public float timeScale = 32f;
	public float ampMultiplier = 4f;
	public float baseDistortionVolume = 0.1f;

	private void Update () {
		transform.position = phoneTransform.position;

		float amp = waves.totalAmplitude;
		amp = Mathf.Clamp01( Mathf.Abs(amp) - 0.05f ) / 0.2f;

		// Lerp clamps its input, so the wave wobble is fully gone once hiddenTime reaches 0.125.
		float reduction = Mathf.Lerp(1, 0, phone.hiddenTime * 8f);

		float waveWobble = (Mathf.Sin( waves.time * timeScale ) * amp * ampMultiplier) * reduction;

		float hiddenWobble = Mathf.Sin( Time.time * phone.hiddenTime * timeScale *0.5f );
		hiddenWobble *= phone.hiddenTime;
		hiddenWobble *= ampMultiplier*2f;

		audio.pitch = 1 + waveWobble - hiddenWobble;

		distortedDialTone.volume = Mathf.Pow(waves.totalAmplitude,2f) * baseDistortionVolume;
	}

}
