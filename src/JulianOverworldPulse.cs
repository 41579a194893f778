/*
 * Keeps the pulse just above ground under the bird, scrolling its texture by the same phase
 * formula the flap sounds use.
 */
using UnityEngine;

public class JulianOverworldPulse : MonoBehaviour
{
	public Transform julian;
	public Transform pulse;
	public float timeScale;
	public float phase;

	public void Update()
	{
		Vector3 j = julian.position;
		j.y = 0.01f;
		
		transform.position = j;
		pulse.renderer.material.mainTextureOffset = new Vector2(0, Time.time * (-timeScale * 5) / (Mathf.PI * 2) - phase);
	}
}
