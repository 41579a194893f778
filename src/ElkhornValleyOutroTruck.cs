/*
 * Shakes the truck's body, glow, lines and headlights together along local z. A two-sample noise
 * is remapped by times two minus one and scaled by 0.015, and each part's x and y are reset to
 * zero every frame.
 */
using UnityEngine;

public class ElkhornValleyOutroTruck : MonoBehaviour {

	public Transform body;
	public Transform glow;
	public Transform lines;
	public Transform headlights;

	protected Noise1 noise1;

	public void Start() {
		noise1 = new Noise1(2);
		noise1.samples[0] = 0f;
		noise1.samples[1] = 1f;
	}
	
	public void Update () {
	
		float z = (noise1.Linear( Time.time * 8f ) * 2f - 1f) * 0.015f;

		body.localPosition = new Vector3( 0, 0, z );		
		glow.localPosition = new Vector3( 0, 0, z );		
		lines.localPosition = new Vector3( 0, 0, z );		
		headlights.localPosition = new Vector3( 0, 0, z );		
	}
}
