/*
 * Each frame, sets the object's local x to a two-sample Noise1 holding 0 and 1, scaled by 0.001.
 */
using UnityEngine;

public class GUITextSignal : MonoBehaviour {
	protected Noise1 noise;

	public void Start() {
		noise = new Noise1(2);
		noise.samples[0] = 0f;
		noise.samples[1] = 1f;
	}

	public void LateUpdate() {
		Vector3 position = this.transform.localPosition;
		position.x = noise.Linear(Time.time * 16f) * 0.001f;
		this.transform.localPosition = position;
	}
}
