/*
 * Plays the attached audio source each time the glasses-clink event fires.
 */
using UnityEngine;

public class LowerDepthsRiftGlassesClinkSound : MonoBehaviour {
	void Start() {
		EventManager.AddEventListener("glasses-clink", delegate() {
			audio.Play();
		});
	}
}
