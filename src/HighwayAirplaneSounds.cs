/*
 * Starts the highway background clip when the scene starts, at highwayVolume (0.5 by default).
 */
using UnityEngine;

public class HighwayAirplaneSounds : MonoBehaviour
{
	public AudioClip highwayBackgroundSound;
	public float highwayVolume = 0.5f;

	private void Start()
	{
		AudioManager.PlayClip(highwayBackgroundSound, true, highwayVolume);
	}
}
