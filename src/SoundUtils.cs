using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines over audio sources.
/// </summary>
public static class SoundUtils {
	/// <summary>
	/// Moves the source's volume from one level to another over the duration, ending exactly on the
	/// target.
	/// </summary>
	public static IEnumerator FadeAudioSource( AudioSource source, float from, float to, float duration ) {
		float elapsed = 0;
		while ( elapsed < duration ) {
			source.volume = Mathf.Lerp( from, to, elapsed / duration );
			elapsed += Time.deltaTime;
			yield return null;
		}
		source.volume = to;
	}
}
