/*
 * Starts the band song once, when the player enters while the band condition holds, and fires the
 * band outro event 130 seconds later. The song coroutine pins this object to the audio listener
 * every frame and shapes volume, reverb and high-pass cutoff from the farm animation's progress.
 */
using UnityEngine;
using System.Collections;

public class MarquezFarmBedquiltRamblersTrigger : MonoBehaviour
{
    private bool triggered;
    public float baseVolume = 0.4f;

    private void OnTriggerEnter(Collider other)
    {
        if (!triggered && other.gameObject.tag == "Player"
            && GameStateManager.main.CheckCondition("marquez-farm-weaver-gone+!marquez-farm-seen-band"))
        {
            StartCoroutine(PlaySong());
            StartCoroutine(TimeUtils.Delay(() => {
                EventManager.TriggerEvent("marquez-farm-band-outro");
            }, 130f));
        }
    }

    private IEnumerator PlaySong()
    {
        // A coroutine runs up to its first yield at once, so triggered is set and the collider
        // disabled before OnTriggerEnter returns, and a second entry cannot start another song.
        triggered = true;
        collider.enabled = false;
        MarquezFarmSounds.main.environmentModifier = 0.5f;

        AudioManager.FadeTagToTarget("truck", 5f, 0.25f, false);
        audio.Play();
        
        AudioReverbFilter reverb = GetComponent<AudioReverbFilter>();
        AudioHighPassFilter highPass = GetComponent<AudioHighPassFilter>();
        float maxZoom = 0.386f;
        float minZoom = 0.083f;
        while (true)
        {
            transform.position = AudioManager.instance.audioListener.transform.position;
            float zoom = Mathf.Clamp(
                Mathf.InverseLerp(minZoom, maxZoom,
                    MarquezFarm.main.animation["MarquezFarm"].normalizedTime),
                0f, 1f);
            // Clip progress between 0.083 and 0.386 maps to 0..1 and is squared: 0.2345 gives 0.5,
            // then 0.25, so volume is 0.75 times baseVolume (0.3 at 0.4), dry -2100, reverb -300
            // and cutoff 182.5 Hz.
            zoom = Mathf.Pow(zoom, 2f);
            audio.volume = (1f - zoom) * baseVolume;
            reverb.dryLevel = Mathf.Lerp(-300f, -7500f, zoom);
            reverb.reverbLevel = Mathf.Lerp(-400f, 0f, zoom);
            highPass.cutoffFrequency = Mathf.Lerp(10f, 700f, zoom);
            yield return null;
        }
    }
}
