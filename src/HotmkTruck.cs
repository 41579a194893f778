/*
 * Shakes a truck body within ±0.01 on z and flashes its hazard lights. A coroutine resets
 * hazardIntensity to 1 every 1/hazardsTimeScale seconds, and Update decays it toward 0 at
 * hazardsTimeScale per second.
 */
using System.Collections;
using UnityEngine;

public class HotmkTruck : MonoBehaviour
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

		// hazards
		hazardIntensity = Mathf.MoveTowards(hazardIntensity, 0, Time.deltaTime * hazardsTimeScale);
		// Doubling and clamping holds full brightness for the first half of each cycle; at scale 1
		// the albedo is 1 until 0.5 s, then falls to 0 at 1 s.
		hazards.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(hazardIntensity * 2));

		transform.parent.localEulerAngles = new Vector3(270, 0, HotmkCamera.main.player.transform.position.z < 0 ? 180 : 0);
	}

	public IEnumerator Hazards()
	{
		while(true)
		{
			hazardIntensity = 1;
			yield return new WaitForSeconds(1 / hazardsTimeScale);
		}
	}
}
