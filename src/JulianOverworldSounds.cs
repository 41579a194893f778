/*
 * Drives overworld ambience: wind whose volume and pitch wander with slow noise, a crossfade
 * between two pads by the bird's distance from this object, and one flap per phase cycle. Start
 * creates the sounds that Update retunes.
 */
using UnityEngine;

public class JulianOverworldSounds : MonoBehaviour
{
	public static JulianOverworldSounds main;
	
	public Transform bird;
	
	public float windVolume = 1;
	public float padVolume = 1;
	public float outerPadVolume = 1;
	public float outerPadPitch = 1;
	public AudioClip windClip;
	public AudioClip padClip;
	public AudioClip outerPadClip;
	public AudioClip flapClip;
	public float flapVolume = 1;
	public float flapPitch = 1;
	public float flapTimephase;
	public float flapTimescale = 1;
	
	protected Noise1 windNoise;
	protected PlayingSound windSound;
	protected PlayingSound padSound;
	protected PlayingSound outerPadSound;
	
	protected PlayingSound flapSound;
	protected bool flapHit;
	
	protected float padBlend;
	protected float padBlendTarget;
	
	public void Awake()
	{
		if(!main)
			main = this;
	}
	
	public void Start()
	{
		windNoise = new Noise1(64);
		windSound = AudioManager.PlayClip(windClip, true, windVolume);
		padSound = AudioManager.PlayClip(padClip, true, padVolume);
		outerPadSound = AudioManager.PlayClip(outerPadClip, true, outerPadVolume);
	}
	
	public void Update()
	{
		// Update wind noise
		float noise = windNoise.Cubic(Time.time * 0.005f);
		windSound.Volume = Mathf.Lerp(0.25f, 1, noise) * windVolume;
		windSound.Pitch = Mathf.Lerp(0.75f, 1, noise);
		
		float d = Vector3.Distance(transform.position, bird.position);
		
		if(d < 15)
		{
			padBlendTarget = 0;
		}
		else
		{
			padBlendTarget = 1;
		}
		
		// At 0.1 per second a full crossfade takes ten seconds, so briefly crossing the 15-unit
		// boundary only partly swaps the pads.
		padBlend = Mathf.MoveTowards(padBlend, padBlendTarget, Time.deltaTime * 0.1f);
		
		padSound.Volume = Mathf.Lerp(1, 0, padBlend) * padVolume;
		outerPadSound.Volume = Mathf.Lerp(0, 1, padBlend) * outerPadVolume;
		outerPadSound.Pitch = outerPadPitch;
		
		// Phase in 0..1 that falls over time for a positive flapTimescale. With flapTimescale 1 it
		// moves 5 / (2 * pi), about 0.8 per second, giving one flap roughly every 1.26 seconds.
		float wt = Mathf.Repeat(Time.time * (-flapTimescale * 5) / (Mathf.PI * 2) - flapTimephase, 1f);
		
		if(wt < 0.1f && !flapHit)
		{
			Flap();
			flapHit = true;
		}
		
		// Rearms only near the top of the cycle, so each pass below 0.1 plays exactly one flap.
		if(wt > 0.9f)
		{
			flapHit = false;
		}
		
	}
	
	public void Flap()
	{
		flapSound = AudioManager.PlayClip(flapClip, false, flapVolume);
		flapSound.Pitch = flapPitch;
	}
}
