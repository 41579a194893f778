/*
 * Animates a fire in LateUpdate. Three independent noises jitter the shadow light's position, one
 * per axis. A single glow noise dims both the glow material and the fire light together, and the
 * smoke turns at a steady rate.
 */
using UnityEngine;

public class HotmkFire : MonoBehaviour
{
	public float lightSourceSpeed;
	public float lightSourceAmplitude;
	public Transform shadowLightSource;

	public float glowSpeed;
	public float glowAmplitude;
	public Transform glow;

	public Light fireLight;
	public float fireLightAmplitude;

	public Transform smoke;
	public float smokeRotateSpeed;

	protected Noise1 lightSourceNoiseX;
	protected Noise1 lightSourceNoiseY;
	protected Noise1 lightSourceNoiseZ;

	protected Noise1 glowNoise;

	protected float fireLightIntensity;

	public void Start()
	{
		lightSourceNoiseX = new Noise1(32);
		lightSourceNoiseY = new Noise1(32);
		lightSourceNoiseZ = new Noise1(32);

		glowNoise = new Noise1(32);

		// The starting intensity is captured as the base, so each frame subtracts from it instead
		// of from last frame's value.
		fireLightIntensity = fireLight.intensity;
	}

	public void LateUpdate()
	{
		float x = lightSourceNoiseX.Cubic(Time.time * lightSourceSpeed) * lightSourceAmplitude;
		float y = lightSourceNoiseY.Cubic(Time.time * lightSourceSpeed) * lightSourceAmplitude;
		float z = lightSourceNoiseZ.Cubic(Time.time * lightSourceSpeed) * lightSourceAmplitude;

		float glowSample = glowNoise.Cubic(Time.time * glowSpeed);

		shadowLightSource.localPosition = new Vector3(x, y, z);

		// A sample of 0 keeps _Albedo at 1; with glowAmplitude 0.5, a sample of 1 gives 0.5.
		glow.renderer.material.SetFloat("_Albedo", 1 - glowAmplitude * glowSample);

		// Uses the same sample as the glow, so the light dims exactly when the glow does.
		fireLight.intensity = fireLightIntensity - fireLightAmplitude * glowSample;

		smoke.Rotate(0, 0, Time.deltaTime * smokeRotateSpeed);
	}
}
