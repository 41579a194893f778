/*
 * Drives the bar's lighting and the view outside each frame from two inputs, the camera's local x
 * and lightTime. Moving the camera sideways fades in the four outside layers. lightTime crossfades
 * from the overhead lamp to the stage lights: it moves the single main light between two anchors
 * and dims the window light against it. When MIDI channel 1 is active, Update first overwrites
 * lightTime from it.
 */
using UnityEngine;

public class BarStaging : MonoBehaviour 
{
	public Light mainLight;
	public Light windowLight;
	
	[HideInInspector] public float lightTime;

	public Transform outside;
	public Transform outsideGlow;
	public Transform outsideLines;
	public Transform outsideTrees;
	
	public Transform stageLights;
	public Transform stageLightGlow;
	public Transform christmasLights;
	
	public Transform[] ceilingLights;
	
	public Transform overheadLightTransform;
	public Transform stageLightTransform;
	public Color overheadLightColor;
	public Color stageLightColor;
	public float overheadLightRange;
	public float stageLightRange;
	public float overheadLightIntensity;
	public float stageLightIntensity;
	
	public void Update()
	{
		Debug ();
		
		UpdateOutside();
		UpdateLighting();
	}
	
	public void UpdateOutside()
	{
		// p is -1..1 while the camera stays within ±10 units. Only its magnitude is used, so
		// moving off centre to either side fades the outside in.
		float p = (Camera.main.transform.localPosition.x / 10.0f);
		float value = Lerp.EaseInOut(0.0f, 1.0f, Mathf.Clamp01(Mathf.Abs(p)), 0.25f, 0.75f);
				
		// Renderers turn off only when the outside has fully faded, and turn back on only while
		// the ceiling is not elevated.
		if (value == 0.0f && outside.renderer.enabled)
		{
			outside.renderer.enabled = false;
			outsideGlow.renderer.enabled = false;
			outsideLines.renderer.enabled = false;
			outsideTrees.renderer.enabled = false;
		}
		
		if (value != 0.0f && 
			outside.renderer.enabled == false &&
			!BarCeiling.main.elevated)
		{
			outside.renderer.enabled = true;
			outsideGlow.renderer.enabled = true;
			outsideLines.renderer.enabled = true;
			outsideTrees.renderer.enabled = true;
		}
		
		// shader
		outside.renderer.material.SetFloat("_Albedo", value);
		// The same value is written to all four layers, so they fade together.
		outsideGlow.renderer.material.SetFloat("_Albedo", value);
		outsideLines.renderer.material.SetFloat("_Albedo", value);
		outsideTrees.renderer.material.SetFloat("_Albedo", value);
	}
	
	public void UpdateLighting()
	{
		// stage light parameters
		if (lightTime < 0.5f)
		{
			// The light jumps between the overhead and stage setups at lightTime 0.5, where the
			// cosine below makes its intensity 0, which hides the jump.
			mainLight.transform.position = overheadLightTransform.position;
			mainLight.range = overheadLightRange;
			mainLight.color = overheadLightColor;
		}
		else
		{
			mainLight.transform.position = stageLightTransform.position;
			mainLight.range = stageLightRange;
			mainLight.color = stageLightColor;
		}
		
		// Example: lightTime 0 or 1 gives 1, and 0.5 gives 0. The window light takes 75% of the
		// complement, so at 0.5 it reaches 0.75.
		mainLight.intensity = Mathf.Cos(lightTime * Mathf.PI * 2.0f) * 0.5f + 0.5f;
		windowLight.intensity = 1.0f - mainLight.intensity;
		windowLight.intensity *= 0.75f;
		
		// interpolate over time between overhead and stage light intensities
		mainLight.intensity *= Mathf.Lerp(overheadLightIntensity, stageLightIntensity, lightTime);
				
		// stage lighting
		float stageLightAlbedo = Lerp.EaseInOut(0.5f, 1.0f, lightTime, 0.5f, 0.5f);
		// The stage emission follows lightTime from 0 to 1. The stage glow reuses it as albedo.
		float stageLightEmit = Lerp.EaseInOut(0.0f, 1.0f, lightTime, 0.5f, 0.5f);
		
		stageLights.renderer.material.SetFloat("_Albedo", stageLightAlbedo);
		christmasLights.renderer.material.SetFloat("_Albedo", stageLightAlbedo);
		
		stageLights.renderer.material.SetFloat("_Emit", stageLightEmit);
		christmasLights.renderer.material.SetFloat("_Emit", stageLightEmit);
		
		stageLightGlow.renderer.material.SetFloat("_Albedo", stageLightEmit);
		
		// overhead lighting
		float overheadLightEmit = Lerp.EaseInOut(1.0f, 0.0f, lightTime, 0.0f, 0.5f);
		
		// The ceiling lamps take an emission that falls from 1 to 0 as lightTime rises.
		foreach (Transform t in ceilingLights)
		{
			t.renderer.material.SetFloat("_Emit", overheadLightEmit);
		}
		
		// don't allow the lamp to flicker when it's totally dark
		// this appears especially at beginning of p3, where the lamp light
		// is on, not dimmed by stage lighting
		if (lightTime < 0.5f)
		{
			// add some flicker
			mainLight.intensity -= (Mathf.Sin(Time.time * 150.0f) * 0.5f + 0.5f) * 0.03f;
		}
	}
	
	/// <summary>
	/// Only overrides lightTime while the controller's channel 1 is active; otherwise the last
	/// value set stays.
	/// </summary>
	public void Debug()
	{
		if (MidiControl.main != null && MidiControl.main.cc[1].active)
		{
			lightTime = MidiControl.main.cc[1].value;
		}
	}
}
