/*
 * Each frame, sets the GUIText material's alpha from a two-sample Noise1 holding 0.75 and 1,
 * sampled at sixteen times game time.
 */
using UnityEngine;

public class GUITextFlicker : MonoBehaviour {
	protected Noise1 noise;

	public void Start() {
		noise = new Noise1(2);
		noise.samples[0] = 0.75f;
		noise.samples[1] = 1f;
	}

	public void LateUpdate() {
		Color color = this.guiText.material.GetColor("_Color");
		color.a = noise.Linear(Time.time * 16f);
		this.guiText.material.SetColor("_Color", color);
	}
}
