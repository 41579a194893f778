/*
 * Plays the attached audio source each time the door-open-close event fires.
 */
using UnityEngine;

public class LowerDepthsRiftDoorSound : MonoBehaviour {
	void Start() {
		EventManager.AddEventListener("door-open-close", delegate() {
			audio.Play();
		});
	}
}
