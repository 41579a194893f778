/*
 * Plays pooled and registered sounds and controls their volume and pause state as a group, and
 * keeps one scene audio listener in step with the player. Awake must run before any static call,
 * since each static method goes through the single instance it sets. PlayClip draws an AudioSource
 * from a reusable pool, while RegisterSound adopts a source that lives elsewhere. Both put a
 * PlayingSound into the shared sounds list, which the tag fades, the pause events and pool reuse
 * all read. The overall volume is the game's volume setting times relativeVolume, which the
 * listener fade coroutines drive between 0 and 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the static methods read it, so they fail if called before any AudioManager has
	/// woken.
	/// </summary>
	public static AudioManager instance;
	public bool debugMuteAudio = false;
	public static float fadeDuration = 0.1f;
    public AudioClip optionHoverClip;
    public AudioClip optionClickClip;
	
	/// <summary>
	/// Every sound that tag fades and pause events reach: pooled clips and sources adopted through
	/// RegisterSound. A pooled entry leaves when StopSound removes it or when GetAudioSource reuses
	/// its source.
	/// </summary>
	List<PlayingSound> sounds;
	public GameObject audioListener;
	[HideInInspector]
	public Transform audioListenerTargetTransform;
    public bool moveAudioListener = true;
    /// <summary>
    /// Sources this component has added to its own GameObject; they are reused instead of added
    /// anew for each clip.
    /// </summary>
    List<AudioSource> audioSourcePool;
    /// <summary>
    /// Multiplier from 0 to 1 on the settings volume, driven by FadeOutListener and FadeInListener.
    /// </summary>
    float relativeVolume = 1.0f;
	
	void Awake() {
		if (instance) {
			// A second manager would overwrite the shared instance and split the sound list, so it
			// throws instead.
			throw new System.Exception("You should only have one AudioManager component in the scene.");
		}
		AudioManager.instance = this;
		
		sounds = new List<PlayingSound>();
        audioSourcePool = new List<AudioSource>();
		
		// Unity expects one active AudioListener, so the camera's listener is removed in favour of
		// a separate listener object.
		AudioListener primary = Camera.main.GetComponent<AudioListener>();
		if (primary != null) {
			Destroy(primary);
		}
		if (audioListener == null) {
			audioListener = new GameObject("Audio Listener");
			audioListener.AddComponent<AudioListener>();
		}
		
		GameObject player = GameObject.FindWithTag("Player");
        // With no Player-tagged object the target is this manager's own transform. Update then
        // copies the manager's position onto itself and onto the listener, leaving both at rest.
        if (moveAudioListener) {
    		if (player != null) {
    			audioListenerTargetTransform = player.transform;
    		} else {
    			audioListenerTargetTransform = transform;
    		}
        } else {
            audioListenerTargetTransform = audioListener.transform;
        }
	}
	
    public void Start() {
		// Besides the global listener pause, each sound is marked paused, so GetAudioSource won't
		// hand out a source that unpause will resume.
		EventManager.AddEventListener("pause", () => {
            AudioListener.pause = true;
			foreach(PlayingSound s in sounds) {
                s.Pause();
            }
		});
		EventManager.AddEventListener("unpause", () => {
            AudioListener.pause = false;
			foreach(PlayingSound s in sounds) {
                s.UnPause();
            }
		});
    }

	public void Update()	{
		// Recomputed every frame so settings changes and listener fades take effect at once; for
		// example 0.5 relative times 0.8 settings gives 0.4.
		AudioListener.volume = relativeVolume * GameSettings.main.volume;
		if (debugMuteAudio) {
			AudioListener.volume = 0;
		}
        if(moveAudioListener) {
    		// The manager moves too; pooled sources are components on it, so they play at the
    		// listener's position.
    		transform.position = audioListener.transform.position = audioListenerTargetTransform.position;
    		// Only the camera's facing is used, with world up, so the listener never rolls.
    		audioListener.transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward, Vector3.up);
        }		
	}
	
	public static PlayingSound PlayClip(AudioClip clip, bool loop, float baseVolume) {
		AudioSource source = instance.GetAudioSource();
		source.clip = clip;
		source.loop = loop;
		
		PlayingSound p = new PlayingSound(source);
        // The base volume is both the level FadeInTag restores and the volume playback starts at.
        p.baseVolume = p.Volume = baseVolume;
		source.Play();
		
		instance.sounds.Add(p);
		return p;
	}
	
	public static void StopSound(PlayingSound player) {
		// Removing the entry frees the source, which GetAudioSource can reuse once it is not
		// playing.
		player.source.Stop();
		instance.sounds.Remove(player);
	}

    /// <summary>
    /// Adopts a source this manager does not own, so tag fades and pause events reach it too; it is
    /// not added to the pool.
    /// </summary>
    public static PlayingSound RegisterSound(AudioSource source, float baseVolume) {
        PlayingSound p = new PlayingSound(source);
        p.Volume = p.baseVolume = baseVolume;
        instance.sounds.Add(p);
        return p;
    }

	/// <summary>
	/// With invert set, every sound without the tag fades instead. Each fade starts from the
	/// sound's current volume.
	/// </summary>
	public static void FadeOutTag(string tag, float duration, bool invert = false) {
		foreach (PlayingSound p in instance.sounds) {
            if(invert) {
                if (!p.tags.Contains(tag)) {
				    instance.StartCoroutine(SoundUtils.FadeAudioSource(p.source, p.source.volume, 0, duration));
			    }
            } else {
                if (p.tags.Contains(tag)) {
				    instance.StartCoroutine(SoundUtils.FadeAudioSource(p.source, p.source.volume, 0, duration));
			    }
            }
		}
	}

	public static void FadeTagToTarget(string tag, float duration, float targetVolume, bool invert = false) {
		foreach (PlayingSound p in instance.sounds) {
			// The test is true for tagged sounds when invert is false and for untagged sounds when
			// it is true, matching the two branches in FadeOutTag.
			if (p.tags.Contains(tag) != invert) {
				instance.StartCoroutine(SoundUtils.FadeAudioSource(p.source, p.source.volume, targetVolume, duration));
			}
		}
	}

	public static void FadeInTag(string tag, float duration, bool invert = false) {
		foreach(PlayingSound p in instance.sounds) {
            if(invert) {
                if (!p.tags.Contains(tag)) {
				    // Each fade starts from 0, so a sound that is still audible drops to silence
				    // first and then rises to its baseVolume.
				    instance.StartCoroutine(SoundUtils.FadeAudioSource(p.source, 0, p.baseVolume, duration));
			    }
            } else {
                if (p.tags.Contains(tag)) {
				    instance.StartCoroutine(SoundUtils.FadeAudioSource(p.source, 0, p.baseVolume, duration));
			    }
            }
		}
	}

	public static void SetTagVolume(string tag, float volume) {
		foreach(PlayingSound p in instance.sounds) {
            if (p.tags.Contains(tag)) {
                // Only the live volume changes; baseVolume stays, so a later FadeInTag goes back
                // to the base level.
                p.Volume = volume;
            }
		}
	}

	public static IEnumerator FadeOutListener(float duration = 0) {
		// A duration of 0 or less falls back to fadeDuration. With 0.1 s and 0.02 s frames, time
		// rises by 0.2 per frame and the volume reaches 0 in about six frames.
		float d = (duration > 0 ? duration : fadeDuration);
		float time = 0;
		while (instance.relativeVolume > 0) {
			// The first frame uses time 0 and leaves the volume at 1; it reaches 0 once time
			// passes 1.
			instance.relativeVolume = Mathf.Lerp(1, 0, time);
			time += Time.deltaTime / d;
			yield return null;
		}
		instance.relativeVolume = 0;
		yield return null;
	}

	public static IEnumerator FadeInListener(float duration = 0) {
		float d = (duration > 0 ? duration : fadeDuration);
		float time = 0;
		// Starting from 0 is what lets the loop run even when the volume was already 1.
		instance.relativeVolume = 0;
		while (instance.relativeVolume < 1) {
			instance.relativeVolume = Mathf.Lerp(0, 1, time);
			time += Time.deltaTime / d;
			yield return null;
		}
		instance.relativeVolume = 1;
		yield return null;
	}

	/// <summary>
	/// The last idle source in the pool wins; a paused one is not idle, since unpause resumes it.
	/// Its pitch and volume are reset because a previous sound may have changed them, and the
	/// finished sound that held it leaves the list.
	/// </summary>
	AudioSource GetAudioSource() {
		AudioSource found = null;
		foreach (AudioSource a in audioSourcePool) {
			if (!a.isPlaying && !sounds.Exists(s => s.source == a && s.paused)) {
				found = a;
                found.pitch = 1;
                found.volume = 1;
			}
		}

		if (found == null) {
			// Added to this GameObject, so the source follows the manager's position.
			found = gameObject.AddComponent<AudioSource>();
		}
		// Drops any finished PlayingSound still holding this source, so the list never has two
		// entries for one source.
		sounds.RemoveAll(s => s.source == found);

		// A reused source is already in the pool; only a newly added one is appended.
		if (!audioSourcePool.Contains(found)) {
			audioSourcePool.Add(found);
		}

		return found;
	}
}
