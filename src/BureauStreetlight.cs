/*
 * Flickers one streetlight's light and glow materials. Its owner must call Update each frame with
 * the base brightness, and Pulse starts a flicker that dies out.
 */
using UnityEngine;

[System.Serializable]
public class BureauStreetlight {

	public Transform light;
	public Transform glow;
	public float phase;

	protected float time;
	protected float timeScale;

	/// <summary>
	/// A pulse decays over 10 s at 0.1 per second, and the flicker clock advances at timeScale
	/// cubed, so the flicker slows as it fades.
	/// </summary>
	public void Update(float amplitude)
	{
		// pulse the light for a while
		timeScale = Mathf.MoveTowards(timeScale, 0f, Time.deltaTime * 0.1f);

		// update cosine time
		time += Time.deltaTime * ((timeScale * timeScale * timeScale));

		// compute cos
		float value = Mathf.Cos(time * Mathf.PI * 2 * 32) * 0.5f + 0.5f;
		// Dims by up to 30 % scaled by timeScale: at timeScale 1 and a cosine peak, amplitude 1
		// becomes 0.7; at timeScale 0 there is no dimming.
		value = 1 - value * timeScale * 0.3f;
		amplitude *= value;

		glow.renderer.material.SetFloat("_Albedo", amplitude);
		light.renderer.material.SetFloat("_Albedo", Mathf.Lerp(0.2f, 1f, amplitude));
		light.renderer.material.SetFloat("_Alpha", Mathf.Lerp(0.8f, 1f, amplitude));
	}

	public void Pulse()
	{
		timeScale = 1f;
	}
}
