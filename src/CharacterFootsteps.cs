/*
 * Plays a random footstep clip from the current named sound set when an animation event fires
 * during a matching walk or run. Awake selects the first set, so the list must not be empty.
 * SetFootstepCollectionByName switches sets and keeps the current one when no name matches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterFootstepCollection {
	public string name;
	public AudioClip[] sounds;
}

[RequireComponent(typeof(CharacterPlatformMovement))]
public class CharacterFootsteps : MonoBehaviour {
	public List<CharacterFootstepCollection> footstepCollections;
	
	protected CharacterPlatformMovement platformMovement;
	
	protected int lastFootstepIndex;
	
	[HideInInspector]
	public CharacterFootstepCollection currentFootstepCollection;
	
	private void Awake() {
		currentFootstepCollection = footstepCollections[0];
	}
	
	public virtual void Start() {
		platformMovement = GetComponent<CharacterPlatformMovement>();
	}
	
	public void SetFootstepCollectionByName(string name) {
		foreach (CharacterFootstepCollection collection in footstepCollections) {
			if (collection.name == name) {
				currentFootstepCollection = collection;
				return;
			}
		}
	}
	
	public AudioClip GetRandomFootstepClip() {
		int index = lastFootstepIndex;
		// Up to four draws try to avoid repeating the last clip. With only one clip, or with bad
		// luck, the repeat stands.
		int retries = 3;
		while (lastFootstepIndex == index && retries >= 0) {
			retries--;
			index = Random.Range(0, currentFootstepCollection.sounds.Length);
		}
		
		lastFootstepIndex = index;
		return currentFootstepCollection.sounds[index];
	}
	
	public void OnFootstep(AnimationEvent e) {
		// Suppress footsteps when going slowly forward, jogging, or running full speed.
		if (platformMovement.idleState.weight < 0.5f) {
			// The event's string names its gait, and a sound plays only when that gait's state
			// weight is above 0.5.
			if ((e.stringParameter == "Run" && platformMovement.runState.weight > 0.5f) ||
				(e.stringParameter == "Walk" && platformMovement.walkState.weight > 0.5f)) {
				audio.clip = GetRandomFootstepClip();
				audio.Play();
			}
		}
	}
}
