/*
 * Shakes the truck body along z and flashes its hazards: a coroutine resets intensity to 1 each
 * cycle and Update fades it.
 */
using UnityEngine;
using System.Collections;

public class MeteorSightingTruck : MonoBehaviour {
	public Transform body;
	public Transform hazards;
	
	protected Noise1 noise1;
	protected float hazardIntensity;
	public float hazardsTimeScale = 1;
	
	public void Start () {
		noise1 = new Noise1(2);
		noise1.samples[0] = 0;
		noise1.samples[1] = 1;
		StartCoroutine(Hazards());
	}
	
	public void Update () {
		float shakeZ = (noise1.Linear(Time.time * 8) * 2 - 1) * 0.01f;
		body.localPosition = new Vector3(0, 0, shakeZ);
		
		hazardIntensity = Mathf.MoveTowards(hazardIntensity, 0, Time.deltaTime * hazardsTimeScale);
		
		// With scale 1, intensity falls from 1 to 0 over a second; doubling and clamping keeps the
		// hazards fully lit for the first half.
		hazards.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(hazardIntensity * 2));
	}
	
	public IEnumerator Hazards () {
		while (true) {
			hazardIntensity = 1;
			yield return new WaitForSeconds(1.0f / hazardsTimeScale);
		}
	}
}
