/*
 * Crossfades a chorus loop and a taped copy of it during the church scene. Events set target
 * volumes and a tape pitch target, and Update eases the players toward them: the chorus slowly,
 * tape volume faster, and pitch fastest. "end-church-scene" stops both players and asks for the
 * road sounds to return.
 */
using UnityEngine;

public class OverworldChurchSounds : MonoBehaviour
{
    public AudioClip chorusLoop;
    public AudioClip chorusTapeLoop;
    
    private PlayingSound chorusPlayer;
    private PlayingSound chorusTapePlayer;
    
    private float chorusTargetVolume;
    private float chorusTapeTargetVolume;
    /// <summary>
    /// Only "church-stop-tape" changes this target, so once lowered it stays 0 for later plays.
    /// </summary>
    private float chorusTapeTargetPitch = 1f;
    
    private void Start()
    {
		// Locals captured by the handlers below; the chorus peaks at 0.4 and the tape at 0.2.
		float maxChorusVolume = 0.4f;
		float maxTapeVolume = 0.2f;
        EventManager.AddEventListener("play-church-sound", () => {
			chorusTargetVolume = maxChorusVolume;
            chorusPlayer = AudioManager.PlayClip(chorusLoop, true, 0f);
            chorusTapePlayer = AudioManager.PlayClip(chorusTapeLoop, true, 0f);
        });
        EventManager.AddEventListener("church-crossfade-to-tape", () => {
            chorusTargetVolume = 0.1f;
			chorusTapeTargetVolume = maxTapeVolume;
		});
        EventManager.AddEventListener("church-crossfade-to-chorus", () => {
            chorusTargetVolume = maxChorusVolume;
			chorusTapeTargetVolume = 0;
		});
		EventManager.AddEventListener("church-stop-tape", () => {
            // The tape winds down as its pitch eases to 0, while the chorus is silenced
            // immediately by setting both its volume and its target.
            chorusTapeTargetPitch = 0;
            chorusPlayer.Volume = chorusTargetVolume = 0;
        });
		EventManager.AddEventListener("end-church-scene", () => {
			EventManager.TriggerEvent("restore-road-sounds");
			if (chorusPlayer != null) {
				AudioManager.StopSound(chorusPlayer);
				chorusPlayer = null;
			}
			if (chorusTapePlayer != null) {
				AudioManager.StopSound(chorusTapePlayer);
				chorusTapePlayer = null;
			}
		});
    }
    
    private void Update()
    {
		if (chorusPlayer != null)
	        chorusPlayer.Volume = Mathf.Lerp(chorusPlayer.Volume, chorusTargetVolume, Time.deltaTime / 4f);
		if (chorusTapePlayer != null) {
	        chorusTapePlayer.Volume = Mathf.Lerp(chorusTapePlayer.Volume, chorusTapeTargetVolume, Time.deltaTime);
	        chorusTapePlayer.Pitch = Mathf.Lerp(chorusTapePlayer.Pitch, chorusTapeTargetPitch, Time.deltaTime * 4f);
        }
    }
}
