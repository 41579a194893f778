/*
 * Drives a flickering TV light. Start builds the noise sources and starts CutScene, which picks a
 * random colour and luminance level every one to five seconds. Update scales that level by fast
 * flicker and slow flutter.
 */
using UnityEngine;
using System.Collections;

public class ForestKitchenTvShow : MonoBehaviour
{
	public Noise1 flicker;
	public Noise1 flutter;
	public Light tvLight;
	public Color[] colors;
	
	protected Color sceneColor;
	protected float sceneLuminance;
	protected float[] luminances;

	public void Start()
	{
		flicker = new Noise1(2);
		flicker.samples[0] = 0;
		flicker.samples[1] = 1;
		
		flutter = new Noise1(32);
		luminances = new float[]{.5f, .75f, 1};
		
		StartCoroutine(CutScene());
	}

	public void Update()
	{
		var flickerLevel = flicker.Linear(Time.time * 25);
		var flutterLevel = flutter.Linear(Time.time * .05f);
		
		// Each noise term maps to 0.8–1; with both at 0.5 and a level of .75, intensity is 0.9 ×
		// 0.9 × 0.75 ≈ 0.61.
		var luminance = Mathf.Lerp(.8f, 1, flickerLevel) * Mathf.Lerp(.8f, 1, flutterLevel) * sceneLuminance;
		
		tvLight.intensity = luminance;
		tvLight.color = sceneColor;
	}
	
	public IEnumerator CutScene()
	{
		while(true)
		{
			sceneColor = colors[Random.Range(0, colors.Length)];
			sceneLuminance = luminances[Random.Range(0, luminances.Length)];
				
			// The integer Random.Range excludes its maximum, so each wait is a whole 1 to 5
			// seconds.
			yield return new WaitForSeconds(Random.Range(1,6));
		}
	}
}
