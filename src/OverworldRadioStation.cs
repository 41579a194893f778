/*
 * Eases this station's audio volume, at up to 16 per second, towards targetVolume scaled by the
 * volume the station started with.
 */
using UnityEngine;

public class OverworldRadioStation : MonoBehaviour 
{	
	public float frequency;
	public float bandwidth;
	public float targetVolume;
	public bool seekable = true;
	
	private float baseVolume;
	
	void Start() {
		baseVolume = audio.volume;
	}
	
	void Update() {
		audio.volume = Mathf.MoveTowards(audio.volume, targetVolume * baseVolume, Time.deltaTime * 16);
	}
}
