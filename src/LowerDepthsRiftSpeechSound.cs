/*
 * Plays a random voice clip for whoever is speaking, fading out the current clip before the next
 * one starts. Speak stores the speaker and sets the target volume to zero. Update fades the source
 * toward its target. Once the source is silent, Update picks a clip for the stored speaker from
 * the map built in Awake, starts it at a random offset, fades it in, and moves the source to the
 * speaker's position as given by the dialog manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LowerDepthsRiftVoice
{
    public string name;
    public List<AudioClip> clips;
}

[RequireComponent(typeof(AudioSource))]
public class LowerDepthsRiftSpeechSound : MonoBehaviour
{
    public static LowerDepthsRiftSpeechSound main;

    public List<LowerDepthsRiftVoice> voices;

    public float fadeSpeed = 2.0f;

    private float maxVolume;
    private float targetVolume;

    private Dictionary<string, List<AudioClip>> clipMap;

    private string nextSpeaker;

    private AudioClip lastClip;

    private void Awake()
    {
        if (!main)
        {
            main = this;
        }

        clipMap = new Dictionary<string, List<AudioClip>>();

        foreach (LowerDepthsRiftVoice voice in voices)
        {
            // If two voices share a name, the later entry replaces the earlier one.
            clipMap[voice.name] = voice.clips;
        }
    }

    private void Start()
    {
        maxVolume = audio.volume;
        audio.volume = 0.0f;
    }

    private void Update()
    {
        audio.volume = Mathf.MoveTowards(audio.volume, targetVolume, Time.deltaTime * fadeSpeed);

        // A new clip starts only once both the target and the actual volume are zero, so it never
        // cuts over an audible clip. With fadeSpeed 2 and a full volume of 1, that fade takes half
        // a second.
        if (nextSpeaker != null && targetVolume == 0.0f && audio.volume == 0.0f)
        {
            audio.clip = GetClip(nextSpeaker);

            if (audio.clip)
            {
                audio.Play();
                targetVolume = maxVolume;

                // Example: a 10-second clip with a display duration of 3 gives 3 divisions, so
                // playback starts at 0, 3 or 6 seconds.
                int divisions = (int)Mathf.Floor(audio.clip.length / LowerDepthsRiftDialogManager.main.baseTextDisplayDuration);

                if (divisions > 1)
                {
                    audio.time = UnityEngine.Random.Range(0, divisions) * LowerDepthsRiftDialogManager.main.baseTextDisplayDuration;
                }
            }
            else
            {
                // A speaker with no clips leaves the source stopped and silent, but the source is
                // still moved to that speaker's position.
                audio.Stop();
                targetVolume = 0.0f;
            }

            transform.position = LowerDepthsRiftDialogManager.main.GetPositionForSpeaker(nextSpeaker);

            nextSpeaker = null;
        }
    }

    public void Speak(string name)
    {
        nextSpeaker = name;
        targetVolume = 0.0f;
    }

    private AudioClip GetClip(string speaker)
    {
        if (!clipMap.ContainsKey(speaker))
        {
            return null;
        }

        List<AudioClip> clips = clipMap[speaker];

        AudioClip clip = null;

        // The loop draws again until it gets a non-null clip that differs from the previous one.
        // The check against the previous clip is skipped when the list holds a single clip.
        while (clip == null || (clip == lastClip && clips.Count > 1))
        {
            clip = clips[UnityEngine.Random.Range(0, clips.Count)];
        }

        lastClip = clip;

        return clip;
    }
}
