/*
 * On "tv-on", starts a song after delayBeforePlaying and fades it in toward maxVolume. On
 * "tv-off", fades it toward silence. Update eases the volume by a fraction of the remaining gap
 * each frame, using the slower fade-in multiplier or the faster fade-out multiplier.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LowerDepthsRiftTvSound : MonoBehaviour
{
    public float fadeInMultiplier = 0.1f;
    public float fadeOutMultiplier = 0.5f;

    public float maxVolume = 0.25f;

    public float delayBeforePlaying = 1.0f;

    float fadeMultiplier = 1.0f;
    float targetVolume;

    private void Start()
    {
        EventManager.AddEventListener("tv-on", PrepareToPlaySong);
        EventManager.AddEventListener("tv-off", EndSong);

        audio.volume = targetVolume = 0.0f;
    }

    void PrepareToPlaySong()
    {
        StartCoroutine(TimeUtils.Delay(() =>
        {
            audio.Play();
            targetVolume = maxVolume;
            fadeMultiplier = fadeInMultiplier;
        }, delayBeforePlaying));
    }

    void EndSong()
    {
        targetVolume = 0.0f;
        fadeMultiplier = fadeOutMultiplier;
    }

    private void Update()
    {
        // Each frame covers deltaTime times the multiplier of the remaining distance. At 0.1 that
        // is about one-tenth of the gap per second, so the volume approaches the target gradually
        // rather than stopping on it.
        audio.volume = Mathf.Lerp(audio.volume, targetVolume, Time.deltaTime * fadeMultiplier);
    }
}
