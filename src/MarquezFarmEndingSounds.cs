/*
 * Plays the ending TV sounds on two events and closes act one. The tuning loop player is a local
 * shared by both listeners; it stays null until "marquez-farm-tunetv" fires, hence the null check
 * before fading it. On "marquez-farm-enter-krz" the backdrop sound fades in over 4 s; at 5 s the
 * after-tuning background fades in while the tuning loop fades out over 13 s; at 15 s the backdrop
 * fades out; and at 45 s the act is marked finished, the game saved and the end screen loaded.
 */
using UnityEngine;

public class MarquezFarmEndingSounds : MonoBehaviour
{
    public AudioClip tvChangeBackdropSound;
    public AudioClip tvZoomBeginSound;
    public AudioClip tvZoomBackgroundWhileTuningSound;
    public AudioClip tvBackgroundAfterTuningSound;
    [HideInInspector] public MarquezFarmEndingSounds main;

    private void Awake()
    {
        main = this;
    }

    private void Start()
    {
        float baseVolume = 0.5f;    
        PlayingSound tvZoomBackgroundWhileTuningPlayer = null;
        EventManager.AddEventListener("marquez-farm-tunetv", () => {
            tvZoomBackgroundWhileTuningPlayer = AudioManager.PlayClip(tvZoomBackgroundWhileTuningSound, true, baseVolume);
            // Starts silent and becomes audible only when its 6-second fade-in begins 8 seconds
            // later, together with the zoom start sound.
            tvZoomBackgroundWhileTuningPlayer.Volume = 0f;
            StartCoroutine(TimeUtils.Delay(()=> {
                AudioManager.PlayClip(tvZoomBeginSound, false, baseVolume);
                StartCoroutine(tvZoomBackgroundWhileTuningPlayer.FadeIn(6f));
            }, 8f));
        });

        EventManager.AddEventListener("marquez-farm-enter-krz", () => {
            PlayingSound tvChangeBackdropPlayer = AudioManager.PlayClip(tvChangeBackdropSound, false, baseVolume);
            tvChangeBackdropPlayer.Volume = 0f;
            StartCoroutine(tvChangeBackdropPlayer.FadeIn(4f));
            StartCoroutine(TimeUtils.Delay(()=> {
                PlayingSound tvZoomBackgroundAfterTuningPlayer = AudioManager.PlayClip(tvBackgroundAfterTuningSound, true, baseVolume);
                StartCoroutine(tvZoomBackgroundAfterTuningPlayer.FadeIn(4f));
                if (tvZoomBackgroundWhileTuningPlayer != null)
                {
                    StartCoroutine(tvZoomBackgroundWhileTuningPlayer.FadeOut(13f));
                }
            }, 5f));
            StartCoroutine(TimeUtils.Delay(()=> {
                StartCoroutine(tvChangeBackdropPlayer.FadeOut(4f));
            }, 15f));
            StartCoroutine(TimeUtils.Delay(()=> {
                GameStateManager.main.SetGameVar("act-one-finished", "true");
                GameStateManager.main.Save();
                SceneChangeManager.main.LoadEndScreen();
            }, 45f));
        });
    }
}
