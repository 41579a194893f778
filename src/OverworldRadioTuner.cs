/*
 * Simulates a radio dial: tune and seek input move a clamped target frequency, and the shown
 * frequency eases towards it. Each child station's volume follows its distance from the shown
 * frequency. Dead-air sources on this object fill the gaps, with one of them audible at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverworldRadioTuner : MonoBehaviour 
{
	public static OverworldRadioTuner main;
	
	public float tuneSpeed = 15;
	public float seekSpeed = 150;
	public float tuneSmoothSpeed = 300;
	public float seekSnapDistance = 10;
	
	public float minFrequency = 531;
	public float maxFrequency = 1611;
	
	private List<OverworldRadioStation> stations;
	private float currentFrequency;
	private float targetFrequency;
	
	private bool seeking;
	private int seekDirection = 1;
	
	private float frequencyChangeThreshold = 15;
	
	private Dictionary<AudioSource, float> deadAirSourcesAndVolumes;
	private int deadAirSourceCounter;
	private float targetDeadAirVolume = 1;
	private float lastStoredFrequency;
	
	private void Awake()
	{
		main = this;
	}
	
	private void Start()
	{
		stations = new List<OverworldRadioStation>(GetComponentsInChildren<OverworldRadioStation>());
		deadAirSourcesAndVolumes = new Dictionary<AudioSource, float>();
		
		AudioSource[] deadAirSources = GetComponents<AudioSource>();
		foreach (var deadAir in deadAirSources)
		{
			deadAirSourcesAndVolumes[deadAir] = deadAir.volume;
			deadAir.volume = 0;
		}
		
		currentFrequency = minFrequency;
		targetFrequency = minFrequency;
	}
	
	private string GetDisplayFrequency()
	{
		return ((int)currentFrequency).ToString() + " kHz";
	}
	
	private void Update()
	{
		if (seeking)
			targetFrequency += seekSpeed * Time.deltaTime * seekDirection;
		
		targetFrequency = Mathf.Clamp(targetFrequency, minFrequency, maxFrequency);
		
		currentFrequency = Mathf.MoveTowards(currentFrequency, targetFrequency, 
		                                     tuneSmoothSpeed * Time.deltaTime);
		
		bool tunedIn = false;
		foreach (var station in stations)
		{
			float dist = Mathf.Abs (station.frequency - currentFrequency);
			if (dist <= station.bandwidth / 2f)
			{
				// Volume falls off steeply. With bandwidth 20, a station 5 kHz away gives 0.75 to
				// the fourth power, about 0.32, and dead air 0.68; the band edge gives 0.0625. If
				// bands overlap, the last station in the list sets the dead-air level.
				station.targetVolume = Mathf.Pow(1 - (dist / (station.bandwidth)), 4);
				tunedIn = true;
				
				targetDeadAirVolume = 1 - station.targetVolume;
			}
			else
			{
				station.targetVolume = 0;
			}
			
			Debug.Log(targetDeadAirVolume);
			
			// Seeking stops on the first seekable station within seekSnapDistance and locks both
			// frequencies to it.
			if (seeking && station.seekable && dist <= seekSnapDistance)
			{
				currentFrequency = targetFrequency = station.frequency;
				seeking = false;
			}
		}
		
		// handle dead air
		if (!tunedIn)
			targetDeadAirVolume = 1;
				
		OverworldRadioControls.main.number.text = GetDisplayFrequency();

		if (Mathf.Abs(currentFrequency - lastStoredFrequency) >= frequencyChangeThreshold)
		{
			lastStoredFrequency = currentFrequency;
			// Every 15 kHz of dial travel moves to the next dead-air source, wrapping back to the
			// first.
			deadAirSourceCounter = (deadAirSourceCounter + 1) % deadAirSourcesAndVolumes.Count;
		}
		
		int i = 0;
		foreach (var item in deadAirSourcesAndVolumes)
		{
			AudioSource deadAirsource = item.Key;
			float defaultVolume = item.Value;
			float currentVolume = (i == deadAirSourceCounter ? 1 : 0);
			
			deadAirsource.volume = Mathf.MoveTowards(deadAirsource.volume, currentVolume * targetDeadAirVolume * defaultVolume, 
			                                         Time.deltaTime * 32);
			i++;
		}
	}
	
	public void Tune(int direction)
	{
		seeking = false;
		// This is called every frame while a button is held, so with tuneSpeed 15 the dial moves
		// 15 kHz per second.
		targetFrequency += tuneSpeed * Time.deltaTime * direction;
	}
	
	public void Seek(int direction)
	{
		seeking = true;
		seekDirection = direction;
		
		// With the default snap distance the dial jumps 40 kHz, clear of the current station. That
		// station would otherwise be within snap range and end the seek at once.
		currentFrequency += direction * seekSnapDistance * 4;
	}	
}
