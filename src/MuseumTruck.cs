/*
 * Shakes a truck body along local Z and pulses a hazard light material. Hazards resets
 * hazardIntensity to 1 every 1/hazardsTimeScale seconds, while Update drains it at
 * hazardsTimeScale per second, so it reaches 0 just as the next pulse begins.
 */
using UnityEngine;
using System.Collections;

public class MuseumTruck : MonoBehaviour
{
	public Transform body;
	public Transform hazards;
	
	protected Noise1 noise1;
	protected float hazardIntensity;
	public float hazardsTimeScale = 1;
	
	public void Start()
	{
		noise1 = new Noise1(2);
		noise1.samples[0] = 0;
		noise1.samples[1] = 1;
		StartCoroutine(Hazards());
	}
	
	public void Update()
	{
		float shakeZ = (noise1.Linear(Time.time * 8) * 2 - 1) * 0.01f;
		body.localPosition = new Vector3(0, 0, shakeZ);
		hazardIntensity = Mathf.MoveTowards(hazardIntensity, 0, Time.deltaTime * hazardsTimeScale);
		// The value is doubled and clamped: at scale 1 "_Albedo" stays 1 for half a second, is 0.5
		// at 0.75 s, and reaches 0 at 1 s.
		hazards.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(hazardIntensity * 2));
	}
	
	public IEnumerator Hazards()
	{
		while (true)
		{
			hazardIntensity = 1;
			yield return new WaitForSeconds(1 / hazardsTimeScale);
		}
	}
}
