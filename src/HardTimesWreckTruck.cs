/*
 * Shakes a truck body along its local z axis from a two-sample noise and drives the hazard
 * material's _Albedo from a four-sample noise; Start builds both and Update reads them every
 * frame.
 */
using UnityEngine;

public class HardTimesWreckTruck : MonoBehaviour
{
	public Transform body;
	public Transform hazards;

	protected Noise1 engine;
	protected Noise1 blink;

	public void Start()
	{
		engine = new Noise1(2);
		engine.samples[0] = 0;
		engine.samples[1] = 1;

		blink = new Noise1(4);
		blink.samples[0] = 1;
		blink.samples[1] = 0;
		blink.samples[2] = 0;
		blink.samples[3] = 0;
	}

	public void Update()
	{
		// A sample of 0 maps to -0.015 and a sample of 1 to +0.015; multiplying time by 8 makes
		// the shake fast.
		float shakeZ = (engine.Linear(Time.time * 8) * 2 - 1) * 0.015f;
		body.localPosition = new Vector3(0, 0, shakeZ);

		// hazards
		hazards.renderer.material.SetFloat("_Albedo", blink.Cosine(Time.time));
	}
}
