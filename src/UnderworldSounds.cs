using UnityEngine;

/// <summary>
/// The underworld's sound object: the scene's sounds play through its reverb.
/// </summary>
public class UnderworldSounds : MonoBehaviour {
	public static UnderworldSounds main;

	public AudioReverbFilter reverb;

	public void Awake() {
		main = this;
	}

	/// <summary>
	/// Cuts the reverb at once, so that it does not ring on over the travel that follows.
	/// </summary>
	public void KillReverb() {
		reverb.enabled = false;
	}
}
