/*
 * Each frame, advances a clock whose speed swings between 2 and 10 per second and publishes it
 * with a pulsing intensity as global shader values.
 */
using UnityEngine;

public class HypnosisText : MonoBehaviour {

	public static HypnosisText main;
	
	public float intensity;
	[HideInInspector]
	public float time;

	public void Start()
	{
		if(!main)
			main = this;
	}
	
	public void Update()
	{
		float rate = Mathf.Sin(Time.time * Mathf.PI) * 0.5f + 0.5f;
		time += Time.deltaTime * Mathf.Lerp(2.0f, 10.0f, rate);

		// The same rate scales intensity between half and full strength.
		Shader.SetGlobalFloat("_HypnosisTextIntensity", intensity * Mathf.Lerp(0.5f, 1.0f, rate));
		Shader.SetGlobalFloat("_HypnosisTextTime", time);
	}
}
