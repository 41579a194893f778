/*
 * Plays a looping guitar at pitch 0.7, easing its volume toward 0.4 on "play-guitar-sound" and
 * toward 0 on "fade-out-guitar-sound".
 */
using UnityEngine;

public class OverworldGuitarPlayerSounds : MonoBehaviour
{
    public AudioClip guitarLoop;
    
    private PlayingSound guitarPlayer;
    
    private float guitarTargetVolume;
    
    private void Start()
    {
        EventManager.AddEventListener("play-guitar-sound", () => {
            guitarTargetVolume = 0.4f;
            guitarPlayer = AudioManager.PlayClip(guitarLoop, true, 0);
            guitarPlayer.Pitch = 0.7f;
        });
        EventManager.AddEventListener("fade-out-guitar-sound", () => {
            guitarTargetVolume = 0;
        });
    }
    
    private void Update()
    {
        if (guitarPlayer != null) {
            guitarPlayer.Volume = Mathf.Lerp(guitarPlayer.Volume, guitarTargetVolume, Time.deltaTime);
            // The Lerp only approaches zero, shrinking the volume by a Time.deltaTime fraction
            // each frame, so the player is stopped and dropped once a fade-out reaches 0.05.
            if (guitarTargetVolume == 0 && guitarPlayer.Volume <= 0.05f) {
                AudioManager.StopSound(guitarPlayer);
                guitarPlayer = null;
            }
        }
    }
}
