/*
 * Makes a character follow a chosen target while a game-state condition holds. Start hides the
 * object when the condition fails; afterwards OnEnable and OnDisable start and stop following as
 * the object is toggled.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCompanion : MonoBehaviour {
	public string condition;
	
	public CharacterManager target;
	
	[HideInInspector]
	public CharacterManager manager;
	
	public void Start() {
		manager = GetComponent<CharacterManager>();
		
		if (!GameStateManager.main.CheckCondition(condition, true)) {
			gameObject.SetActive(false);
		} else {
			manager.Follow(target);
		}
	}
	
	public void OnEnable() {
		if (manager != null && target != null) {
			manager.Follow(target);
		}
	}
	
	public void OnDisable() {
		if (manager != null && target != null) {
			manager.ClearFollow();
		}
	}
	
	public static CharacterManager[] GetParty(CharacterManager character) {
		List<CharacterManager> party = new List<CharacterManager>();
		party.Add(character);
		// This scans every active companion in the scene, so the party is rebuilt on each call,
		// with the given character always first.
		CharacterCompanion[] followers = FindObjectsOfType(typeof(CharacterCompanion)) as CharacterCompanion[];
		foreach (CharacterCompanion follower in followers) {
			if (follower.target != null && follower.target == character) {
				party.Add(follower.manager);
			}
		}
		return party.ToArray();
	}
}
