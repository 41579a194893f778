/*
 * Tints the main light each frame between a low and a high colour, driven by a slow noise curve
 * plus a faster, smaller wobble.
 */
using UnityEngine;

public class XanaduLighting : MonoBehaviour {

	public Light mainLight;

	public Color lowLightColor;
	public Color highLightColor;

	protected Noise1 noise;
	protected Noise1 noiseFast;

	public void Start()
	{
		noise = new Noise1(64);
		noiseFast = new Noise1(64);
	}
	
	public void Update()
	{
		float value = noise.Cubic(Time.time * 0.01f);

		// The *2-1 mapping and 0.2 scale turn a 0..1 sample into -0.2..0.2.
		float valueFast = (noiseFast.Cubic(Time.time * 0.1f) * 2.0f - 1.0f) * 0.2f;
		
		Color color = Color.Lerp(lowLightColor, highLightColor, value + valueFast);

		mainLight.color = color;
	}
}
