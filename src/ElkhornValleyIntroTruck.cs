/*
 * Jitters the truck's body, glow and lines together along local z, so the three stay aligned.
 */
using UnityEngine;

public class ElkhornValleyIntroTruck : MonoBehaviour {

	public Transform body;
	public Transform glow;
	public Transform lines;

	protected Noise1 noise1;

	public void Start() {
		noise1 = new Noise1(2);
		noise1.samples[0] = 0f;
		noise1.samples[1] = 1f;
	}
	
	public void Update () {
	
		// A noise value of 0 or 1 maps to an offset of -0.015 or +0.015.
		float z = (noise1.Linear( Time.time * 8f ) * 2f - 1f) * 0.015f;

		body.localPosition = new Vector3( 0, 0, z );		
		glow.localPosition = new Vector3( 0, 0, z );		
		lines.localPosition = new Vector3( 0, 0, z );		
	}
}
