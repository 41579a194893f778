/*
 * Plays a looping museum ambience on play-museum-sound and asks road sounds to fade out. On
 * fade-out-museum-sound it fades the ambience away again and road sounds are restored. Update
 * eases the volume towards its target, and stops and drops the loop once it has faded near
 * silence.
 */
using UnityEngine;

public class OverworldMuseumSounds : MonoBehaviour 
{
	public AudioClip museumAmbience;
	
	private PlayingSound museumAmbiencePlayer;
	private float museumAmbienceTargetVolume;
	
	private void Start()
	{
		EventManager.AddEventListener("play-museum-sound", delegate()
		{
			EventManager.TriggerEvent("fade-out-road-sounds");
            museumAmbienceTargetVolume = 1.5f;
            // Starts at volume 0 and is faded up towards 1.5 in Update; a loop still playing is kept.
            if (museumAmbiencePlayer == null)
                museumAmbiencePlayer = AudioManager.PlayClip(museumAmbience, true, 0);
		});
		
		EventManager.AddEventListener("fade-out-museum-sound", delegate()
		{
			EventManager.TriggerEvent("restore-road-sounds");
			museumAmbienceTargetVolume = 0;
		});
	}
	
	private void Update()
	{
		if (museumAmbiencePlayer != null)
		{
			museumAmbiencePlayer.Volume = Mathf.Lerp(museumAmbiencePlayer.Volume, museumAmbienceTargetVolume, Time.deltaTime);
			// Below 0.05 the loop is stopped, so a later play event starts a fresh one from volume
			// 0.
			if (museumAmbienceTargetVolume == 0 && museumAmbiencePlayer.Volume <= 0.05f) {
				AudioManager.StopSound(museumAmbiencePlayer);
				museumAmbiencePlayer = null;
			}
		}
	}
}
