using UnityEngine;

/// <summary>
/// Spinning marker sized to the bird's orbit radius.
/// </summary>
public class JulianOverworldMarker : MonoBehaviour
{
	public JulianOverworldBird julian;
	public float scaleFactor;
	public Transform lines;
	
	[HideInInspector]
	public float intensity;
	[HideInInspector]
	public bool hidden;
	
	public void Update()
	{
		// Shows five times faster than it hides, at 10 units per second against 2.
		intensity = Mathf.MoveTowards(intensity, hidden ? 0 : 1, Time.deltaTime * (hidden ? 2 : 10));
		
		transform.localScale = Vector3.one * julian.orbitRadius * scaleFactor;
		transform.localEulerAngles = new Vector3(0, -Time.time * 10, 0);
		
		lines.renderer.material.SetFloat("_Albedo", intensity);
	}
}
