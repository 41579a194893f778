/*
 * Two classes tie AudioSources into the manager's shared list. LocalSound registers the sources
 * already on a GameObject, and PlayingSound wraps one source with tags, a paused flag and a base
 * volume. Its Volume and Pitch go straight to the source. Its fade coroutines wait on a shared
 * isFading flag, so fades on one sound run one after another instead of together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LocalSound : MonoBehaviour {
    public List<string> tags;
    [HideInInspector]
    public float baseVolume;
    [HideInInspector]
    public PlayingSound player;
    public void Start() {
        // Every AudioSource on the object is registered with its inspector volume as base and this
        // component's tags. The player field ends up holding the last one registered.
        AudioSource[] sources = GetComponents<AudioSource>();
        foreach(AudioSource s in sources) {
            player = AudioManager.RegisterSound(s, s.volume);
            player.tags.AddRange(this.tags);
        } 
    }
}

public class PlayingSound {
	public List<string> tags;
	public AudioClip clip;
	public AudioSource source;
    public bool paused;
    public float baseVolume;
    /// <summary>
    /// True while one of the fade coroutines below runs; the others wait on it.
    /// </summary>
    bool isFading;

	public PlayingSound(AudioSource _source) {
		source = _source;
        baseVolume = 1;
		tags = new List<string>();
	}

    public float Volume {
        get {
            return source.volume;
        }
        set {
            source.volume = value;
        }
    }

    public float Pitch {
        get {
            return source.pitch;
        }
        set {
            source.pitch = value;
        }
    }

	public void Stop() {
		source.Stop();
	}

	public void Play() {
		source.Play();
	}

	/// <summary>
	/// A sound that is not playing is left unmarked, so UnPause won't start sounds that were
	/// stopped or idle before the pause.
	/// </summary>
	public void Pause() {
		if(source.isPlaying) {
            paused = true;
            source.Pause();
        }
	}
	
	public void UnPause() {
        if(paused) {
            paused = false;
            // Play on a paused source resumes it from where it paused.
            source.Play();
        }
	}

    public IEnumerator FadeOut(float duration) {
        // Waiting here turns overlapping fade calls on this sound into a queue.
        while(isFading) {
            yield return null;
        }
        isFading = true;
        float startingVolume = Volume;
        float elapsed = 0;
        // With a duration of 0 or less the loop never runs, so nothing is divided by zero and the
        // volume jumps straight to 0.
        while(elapsed < duration) {
            Volume = Mathf.Lerp(startingVolume,0,(elapsed/duration));
            elapsed += Time.deltaTime;
            yield return null;
        }
        Volume = 0;
        isFading = false;
    }

    public IEnumerator FadeIn(float duration) {
        while(isFading) {
            yield return null;
        }
        isFading = true;
        float elapsed = 0;
        while(elapsed < duration) {
            // Starts from silence whatever the current volume is, and ends at baseVolume.
            Volume = Mathf.Lerp(0,baseVolume,(elapsed/duration));
            elapsed += Time.deltaTime;
            yield return null;
        }
        Volume = baseVolume;
        isFading = false;
    }

    public IEnumerator FadeTo(float duration, float target) {
        while(isFading) {
            yield return null;
        }
        isFading = true;
        float elapsed = 0;
        while(elapsed < duration) {
            // Starts from baseVolume, not the current volume; with baseVolume 1 and target 0.2
            // over 2 s, the volume is 0.6 after 1 s.
            Volume = Mathf.Lerp(baseVolume,target,(elapsed/duration));
            elapsed += Time.deltaTime;
            yield return null;
        }
        Volume = target;
        isFading = false;
    }
}
