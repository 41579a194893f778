/*
 * Once "setup-skeleton" fires, crossfades a close sound and a distant sound according to the
 * player's yaw, and ends the game after enough time spent facing yaw 0. Each frame Update computes
 * the crossfader from the player's rotation and eases both volumes toward targets scaled by the
 * inspector volumes captured in Start. It also adds up the time during which the crossfader is at
 * 0.8 or above. When that total reaches timeToEnd, it fires "end-game", fades the main cameras,
 * sets fadeFactor to zero so both sounds fade out, and quits after a delay.
 */
using UnityEngine;
using System.Collections;

public class LowerDepthsRiftSkeletonSound : MonoBehaviour
{
    public AudioSource closeSound;
    public AudioSource distantSound;
    public Transform player;

    public float fadeSpeed = 1.0f;
    public float initialFadeSpeed = 0.125f;
    public float timeToEnd = 5.0f;

    /// <summary>
    /// This is the level baseTargetVolume moves toward. It is 1 while running and is set to 0 once
    /// the ending starts.
    /// </summary>
    private float fadeFactor = 1.0f;

    private bool running;
    private bool ending;

    private float maxCloseVolume;
    private float maxDistantVolume;

    private float baseTargetVolume;

    private float crossfader;

    private float endTimer;

    private void Start()
    {
        EventManager.AddEventListener("setup-skeleton", () =>
        {
            running = true;

            closeSound.Play();
            distantSound.Play();

            // Both sources start silent, and UpdateVolumes raises them gradually.
            distantSound.volume = closeSound.volume = 0.0f;
        });

        // The inspector volumes are captured here as the maxima, because the listener later sets
        // both sources to zero.
        maxCloseVolume = closeSound.volume;
        maxDistantVolume = distantSound.volume;
    }

    private void Update()
    {
        // Pressing E fires "setup-skeleton" directly, which starts the sequence.
        if (Input.GetKeyDown(KeyCode.E))
        {
            EventManager.TriggerEvent("setup-skeleton");
        }

        if (running)
        {
            if (!ending)
            {
                UpdateCrossfader();
            }

            // Volumes keep updating after the ending starts, so the fade to silence can finish.
            UpdateVolumes();

            if (!ending)
            {
                UpdateEndTimer();
            }
        }
    }

    private void UpdateCrossfader()
    {
        // Angles above 180 are mirrored. A yaw of 0 gives crossfader 1, which is all close sound.
        // A yaw of 90 or 270 gives 0.5, and a yaw of 180 gives 0, which is all distant sound.
        float angle = player.eulerAngles.y;

        if (angle > 180.0f)
        {
            angle = 360.0f - angle;
        }

        crossfader = (180.0f - angle) / 180.0f;
    }

    private void UpdateVolumes()
    {
        // With the default rate of 0.125 per second, the base level takes eight seconds to go from
        // 0 to 1, and the same time to fall back after the ending.
        baseTargetVolume = Mathf.MoveTowards(baseTargetVolume, fadeFactor, initialFadeSpeed * Time.deltaTime);

        float targetCloseVolume = (baseTargetVolume * crossfader) * maxCloseVolume;
        float targetDistantVolume = (baseTargetVolume * (1.0f - crossfader)) * maxDistantVolume;

        // fadeSpeed caps how quickly each source follows its target, which smooths out fast turns
        // of the player.
        closeSound.volume = Mathf.MoveTowards(closeSound.volume, targetCloseVolume, Time.deltaTime * fadeSpeed);
        distantSound.volume = Mathf.MoveTowards(distantSound.volume, targetDistantVolume, Time.deltaTime * fadeSpeed);
    }

    private void UpdateEndTimer()
    {
        // A crossfader of 0.8 means a yaw within 36 degrees of 0. The timer never resets, so
        // separate spells of facing that way add up.
        if (crossfader >= 0.8f)
        {
            endTimer += Time.deltaTime;
        }

        if (endTimer >= timeToEnd)
        {
            EventManager.TriggerEvent("end-game");

            foreach (GameObject camera in GameObject.FindGameObjectsWithTag("MainCamera"))
            {
                CameraFader cameraFader = camera.GetComponent<CameraFader>();
                if (cameraFader != null)
                {
                    StartCoroutine(cameraFader.FadeOut(1.0f));
                }
            }

            fadeFactor = 0.0f;
            // Setting ending stops UpdateEndTimer from running, so this block executes only once.
            ending = true;

            StartCoroutine(QuitTheGame());
        }
    }

    private IEnumerator QuitTheGame()
    {
        // The listener fade starts 6 seconds after the ending and lasts 3 seconds, and the
        // application quits 12 seconds after the ending.
        yield return new WaitForSeconds(6.0f);

        StartCoroutine(AudioManager.FadeOutListener(3.0f));
        
        yield return new WaitForSeconds(6.0f);

        Application.Quit();
    }
}
