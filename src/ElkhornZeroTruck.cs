/*
 * Jitters the truck body and flashes the hazard lights. A coroutine resets intensity to 1 every
 * 1/hazardsTimeScale seconds, and LateUpdate drains it toward zero at hazardsTimeScale per second,
 * scaled by hazardsMultiplier.
 */
using UnityEngine;
using System.Collections;

public class ElkhornZeroTruck : MonoBehaviour {

	public Transform body;
	public Transform hazards;
	public Light hazardsLight;

	public float hazardsMultiplier;

	protected Noise1 noise1;
	protected float hazardIntensity;

	public float hazardsTimeScale = 1;

	public void Start () {
		noise1 = new Noise1(2);
		noise1.samples[0] = 0f;
		noise1.samples[1] = 1f;

		StartCoroutine( Hazards() );
	}

	public void LateUpdate () {
		
		float z = (noise1.Linear( Time.time * 8f ) * 2f - 1f) * 0.008f;
		
		body.localPosition = new Vector3( 0, 0, z );		

		// At scale 1, intensity falls from 1 to 0 over exactly one period, giving a sawtooth;
		// albedo stays at full while intensity times 2 times the multiplier exceeds 1.
		hazardIntensity = Mathf.MoveTowards( hazardIntensity, 0, Time.deltaTime * hazardsTimeScale );
		hazards.renderer.material.SetFloat( "_Albedo", Mathf.Clamp01( hazardIntensity * 2f * hazardsMultiplier ) );

		hazardsLight.intensity = hazardIntensity * hazardsMultiplier * 0.5f;

	}

	public IEnumerator Hazards() {
		while ( true ) {
			hazardIntensity = 1;
			yield return new WaitForSeconds(1f/hazardsTimeScale);
		}
	}

}
