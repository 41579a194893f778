/*
 * Binds each configured event response to this object on Start, so each reacts to its named event.
 */
using UnityEngine;

public class CharacterEventListener : MonoBehaviour {
	public CharacterEventResponse[] responses;
	
	public void Start() {
		foreach (CharacterEventResponse response in responses) {
			response.Bind(this);
		}
	}
}
