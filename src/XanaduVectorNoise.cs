/*
 * Produces glitchy beam noise from noiseLevel. At random intervals a peak fires on X and Y and
 * raises the "vector-glitch-peak" event. Those peaks plus a slow background noise set two global
 * shader offsets, and a decaying offset shakes vectorTransform.
 */
using UnityEngine;

public class XanaduVectorNoise : MonoBehaviour {

	public float noiseLevel;
	public Transform vectorTransform;

	protected float peakRate;

	protected float peakX;
	protected float peakY;
	protected float peakXVelocity;
	protected float peakYVelocity;

	protected float timeoutX;
	protected float timeoutY;

	protected Noise1 noiseX;
	protected Noise1 noiseY;

	protected Noise1 noiseBed;

	protected float offset;
	protected float offsetVelocity;
	
	public void Start()
	{
		noiseX = new Noise1(64);
		noiseY = new Noise1(64);
		noiseBed = new Noise1(64);

		// Roughly three quarters of the samples are set to 0.5, which the later *2-1 mapping turns
		// to 0, leaving sparse jumps.
		for(int i=0; i < 64; i++)
			if(Random.value > 0.25f)
				noiseX.samples[i] = 0.5f;

		for(int i=0; i < 64; i++)
			if(Random.value > 0.25f)
				noiseY.samples[i] = 0.5f;
	}

	public void Update()
	{
		// A higher noiseLevel shortens the wait between peaks.
		peakRate = 1.0f - noiseLevel;

		timeoutX = Mathf.MoveTowards(timeoutX, 0, Time.deltaTime);
		timeoutY = Mathf.MoveTowards(timeoutY, 0, Time.deltaTime);

		// Clamp01 after *2-1 keeps only the upper half of the background noise.
		float bedOffset = Mathf.Clamp01(noiseBed.Cosine(Time.time * 0.1f) * 2.0f - 1.0f)
						* (Lerp.Linear(0.0f, 0.5f, noiseLevel, 0.5f, 0.5f));

		// MoveTowards lands exactly on 0, so this equality test fires once per timeout.
		if(timeoutX == 0)
		{
			peakX = Mathf.Lerp(0.5f, 1.0f, Random.value) * noiseLevel;
			// At noiseLevel 1 the wait is 0.0025 to 0.03 s; at 0 it is 1.25 to 15 s and the peak
			// height is 0.
			timeoutX = Mathf.Lerp(0.25f, 3.0f, Random.value) * Mathf.Lerp(0.01f, 5.0f, peakRate);
			offset = 1.0f;
			
			EventManager.TriggerEvent("vector-glitch-peak");
		}

		if(timeoutY == 0)
		{
			peakY = Mathf.Lerp(0.5f, 1.0f, Random.value) * noiseLevel;
			timeoutY = Mathf.Lerp(0.25f, 3.0f, Random.value) * Mathf.Lerp(0.01f, 5.0f, peakRate);
			offset = 1.0f;
			
			EventManager.TriggerEvent("vector-glitch-peak");
		}
		
		peakX = Mathf.SmoothDamp(peakX, 0.0f, ref peakXVelocity, 0.1f);
		peakY = Mathf.SmoothDamp(peakY, 0.0f, ref peakYVelocity, 0.1f);

		// Each peak resets offset to 1, and it decays with a 0.5 s smooth time, scaling the shake
		// below.
		offset = Mathf.SmoothDamp(offset, 0.0f, ref offsetVelocity, 0.5f);
		
		float noiseOffsetX = Mathf.Clamp01(peakX * 2.0f + bedOffset);
		float noiseOffsetY = Mathf.Clamp01(peakY * 2.0f + bedOffset);

		Shader.SetGlobalFloat("_XanaduBeamNoiseOffsetX", noiseOffsetX);
		Shader.SetGlobalFloat("_XanaduBeamNoiseOffsetY", noiseOffsetY);

		float cubicX = noiseX.Cubic(Time.time * 0.1f) * 2.0f - 1.0f;
		float cubicY = noiseY.Cubic(Time.time * 0.1f) * 2.0f - 1.0f;

		vectorTransform.localPosition = new Vector3(cubicX, cubicY, 0.0f) * offset * noiseLevel;
	}
}
