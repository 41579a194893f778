/*
 * Plays storage room sounds from events. A light hum loop is muted by lights-off and restored by
 * lights-on, and each single light switched off plays a click. Further events start fades tied to
 * the organ tag and the organ player.
 */
using UnityEngine;

public class StorageAudio : MonoBehaviour 
{
	public AudioClip lightHum;
	public AudioClip lightSwitchOffSound;
	
	private float lightSwitchPitch = 0.5f;
	private float lightSwitchVolume = 0.05f;
	
	public LocalSound organPlayer;
  
	private PlayingSound humPlayer;
	
	private void Start()
	{
		humPlayer = AudioManager.PlayClip(lightHum, true, 0.05f);
		
        EventManager.AddEventListener("switch-off-single-light", OnSwitchOffLight);
        EventManager.AddEventListener("lights-off", OnAllLightsOff);
        EventManager.AddEventListener("lights-on", OnAllLightsOn);
		
		EventManager.AddEventListener("play-organ", OnPlayOrgan);
		EventManager.AddEventListener("shannon-come-back", OnShannonComeBack);
	}
	
	private void OnSwitchOffLight()
	{
		PlayingSound switchOffSound = AudioManager.PlayClip(lightSwitchOffSound, false, lightSwitchVolume);
		switchOffSound.Pitch = lightSwitchPitch;
		// Each click is louder than the last: 0.05, then 0.09, then 0.162.
		lightSwitchVolume *= 1.8f;
	}
	
	private void OnAllLightsOff()
	{
		humPlayer.Volume = 0;
	}
	
	private void OnAllLightsOn()
	{
		humPlayer.Volume = 0.05f;
	}
	
	private void OnPlayOrgan()
	{
		organPlayer.player.Play();
		AudioManager.FadeOutTag("organ", 8.0f, true);
	}
	
	private void OnShannonComeBack()
	{
		AudioManager.FadeInTag("organ", 8.0f, true);
		// The organ player fades out over 16 seconds while the organ tag fades in over 8.
		StartCoroutine(organPlayer.player.FadeOut(16.0f));
	}
}
