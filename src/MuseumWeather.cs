/*
 * Drives lightning flashes on the museum's sky, backlight and entrance materials. Update counts a
 * random pause down, then starts a strike from a new direction and fires "lightning", which
 * MuseumSounds turns into thunder while upstairs. During a strike, time rises from 0 to 1 over
 * duration seconds and the derived intensities are written to the materials. TriggerLightning
 * starts a strike directly with chosen values.
 */
using UnityEngine;

public class MuseumWeather : MonoBehaviour
{
	public static MuseumWeather main;
	public Transform sky;
	public Transform backlight;
	public Transform entranceTruck;
	public Transform entranceOutside;
	
	[HideInInspector]
	public bool lightning;
	[HideInInspector]
	public int direction;
	[HideInInspector]
	public float timeout;
	[HideInInspector]
	public float time;
	[HideInInspector]
	public float duration;
	[HideInInspector]
	public float attack;
	[HideInInspector]
	public float strobe;
	[HideInInspector]
	public float intensity;
	[HideInInspector]
	public float northIntensity;
	[HideInInspector]
	public float backlightIntensity;
	
	protected Noise1 noise1;
	
	public void Awake()
	{
		// The first instance to wake becomes main; later ones leave it unchanged.
		if (!main)
			main = this;
	}
	
	public void Start()
	{
		noise1 = new Noise1(64);
	}

	#region API
	
	public void TriggerLightning(int direction, float duration, float attack, float strobe)
	{
		lightning = true;
		time = 0;
		timeout = 0;
		this.direction = direction;
		this.duration = duration;
		// attack and strobe arrive as 0..1 and are mapped onto the ranges the random strikes use,
		// e.g. attack 0.5 gives 0.03.
		this.attack = Mathf.Lerp(0.01f, 0.05f, attack);
		this.strobe = Mathf.Lerp(0.1f, 0.25f, strobe);
		sky.renderer.material.SetFloat("_To", direction + 1);
	}
	
	#endregion
	
	public void Update()
	{
		timeout = Mathf.MoveTowards(timeout, 0, Time.deltaTime);
		
		// Select storm values
		if (timeout == 0 && !lightning) {
			EventManager.TriggerEvent("lightning");
			time = 0;
			lightning = true;
			int previousDirection = direction;
			// Retries until the direction differs from the previous strike, so consecutive random
			// strikes never share a direction.
			while (true) {
				direction = (int)(Random.value * 8);
				if (direction != previousDirection)
					break;
			}
			// The int overload excludes its upper bound, so durations are 2, 3 or 4 seconds, and
			// the timeout set below is a whole 0 to 9 seconds.
			duration = Random.Range(2, 5);
			attack = Random.Range(0.01f, 0.05f);
			strobe = Random.Range(0.1f, 0.25f);
			sky.renderer.material.SetFloat("_To", direction + 1);
		}
		
		// Lightning intensity values	
		if (lightning) {
			// Guards the division below, since TriggerLightning accepts any duration.
			if (float.IsNaN(duration) || duration == 0)
			    duration = 1;
			time = Mathf.MoveTowards(time, 1, Time.deltaTime / duration);
			intensity = Lerp.EaseInOut(1, 0, time, 0, 1);
			intensity = Lerp.Linear(0, intensity, time, 0, attack);
			// The noise is weighted by 1 - intensity, so bright moments stay steady and the fading
			// tail flickers.
			intensity *= Mathf.Lerp(1, noise1.Linear(Time.time * strobe), 1 - intensity);
			// Direction 0 gives full entrance strength and direction 4 gives half: direction 2
			// yields abs(0.5 - 1) = 0.5, a factor of 0.75.
			northIntensity = Mathf.Lerp(0.5f, 1, Mathf.Abs((direction / 8f) * 2 - 1)) * intensity;
			backlightIntensity = Mathf.Lerp(0.75f, 1, intensity);
			sky.renderer.material.SetFloat("_Blend", intensity);
			backlight.renderer.material.SetFloat("_Albedo", backlightIntensity);
			entranceTruck.renderer.material.SetFloat("_Blend", northIntensity);
			entranceOutside.renderer.material.SetFloat("_Blend", northIntensity);
			if (time == 1) {
				lightning = false;
				timeout = Random.Range(0, 10);
			}
		}
	}
}
