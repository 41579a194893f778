using UnityEngine;

/// <summary>
/// The farm's environment and music loops. The environment eases to its volume times
/// environmentModifier, which the band lowers while it plays.
/// </summary>
public class MarquezFarmSounds : MonoBehaviour
{
    public static MarquezFarmSounds main;

    public AudioClip environmentClip;
    public AudioClip musicClip;
    public float environmentVolume = 1f;
    public float musicVolume = 1f;
    public float musicFadeDuration = 3f;

    [HideInInspector]
    public float environmentModifier = 1f;

    private PlayingSound environmentPlayer;
    private PlayingSound musicPlayer;

    private void Awake()
    {
        main = this;
    }

    private void Start()
    {
        environmentPlayer = AudioManager.PlayClip(environmentClip, true, environmentVolume);
        musicPlayer = AudioManager.PlayClip(musicClip, true, musicVolume);
    }

    private void Update()
    {
        // Eases toward the target at about a second's pace, so a change of modifier is heard as a fade.
        environmentPlayer.Volume = Mathf.Lerp(environmentPlayer.Volume, environmentVolume * environmentModifier, Time.deltaTime);
    }

    public void FadeOutMusic()
    {
        StartCoroutine(musicPlayer.FadeOut(musicFadeDuration));
    }
}
