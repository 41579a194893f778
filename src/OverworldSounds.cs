/*
 * Runs four looping overworld sounds. Road events aim one of the two road loops at full volume at
 * a time, and the truck's speed drives an engine loop and an idle loop. Fade and restore events
 * scale everything through a shared base volume, and Update eases each sound towards its target.
 */
using UnityEngine;

public class OverworldSounds : MonoBehaviour 
{
    public static OverworldSounds main;
    
	public AudioClip busyHighwaySound;
	public AudioClip countryRoadSound;
	public AudioClip engineDrivingSound;
	public AudioClip engineIdleSound;
	
	private PlayingSound busyHighwayPlayer;
	private PlayingSound countryRoadPlayer;
	private PlayingSound engineDrivingPlayer;
	private PlayingSound engineIdlePlayer;
	
	private float busyHighwayPlayerTargetVolume = 1;
	private float countryRoadPlayerTargetVolume;
	
	private float baseTargetVolume = 1;
	
	private float engineTargetVolume;
	private float engineIdleTargetVolume;
	private float engineTargetPitch;
	
	private OverworldBackgroundSound currentActiveRoadSound;
    
    private void Awake()
    {
        main = this;
    }

	private void Start()
	{
		busyHighwayPlayer = AudioManager.PlayClip(busyHighwaySound, true, 0);
		countryRoadPlayer = AudioManager.PlayClip(countryRoadSound, true, 0);
		engineDrivingPlayer = AudioManager.PlayClip(engineDrivingSound, true, 1);
		engineIdlePlayer = AudioManager.PlayClip(engineIdleSound, true, 1);
		
		// The target fields are still 0 here, so both engine loops start silent and the driving
		// loop starts at pitch 0.
		engineIdlePlayer.Volume = engineIdleTargetVolume;
		engineDrivingPlayer.Volume = engineTargetVolume;
		engineDrivingPlayer.Pitch = engineTargetPitch;
		
		EventManager.AddEventListener("overworld-busy-highway", delegate() {
			busyHighwayPlayerTargetVolume = baseTargetVolume;
            countryRoadPlayerTargetVolume = 0;
			currentActiveRoadSound = OverworldBackgroundSound.BusyHighway;
		});
		
		EventManager.AddEventListener("overworld-country-road", delegate() {
			busyHighwayPlayerTargetVolume = 0;
            countryRoadPlayerTargetVolume = baseTargetVolume;
			currentActiveRoadSound = OverworldBackgroundSound.CountryRoad;
		});
		
		EventManager.AddEventListener("fade-out-road-sounds", delegate() {
			// The road targets take this zero only when the next road event copies it; the engine
			// targets use it on the next frame.
			baseTargetVolume = 0;	
		});
		
		EventManager.AddEventListener("restore-road-sounds", delegate() {
			baseTargetVolume = 1;
			// Restoring raises only the road loop that was selected last.
			if (currentActiveRoadSound == OverworldBackgroundSound.CountryRoad)
                countryRoadPlayerTargetVolume = baseTargetVolume;
			else
                busyHighwayPlayerTargetVolume = baseTargetVolume;
		});
	}
	
	private void Update()
	{
		busyHighwayPlayer.Volume = Mathf.Lerp(busyHighwayPlayer.Volume, busyHighwayPlayerTargetVolume, Time.deltaTime);
		countryRoadPlayer.Volume = Mathf.Lerp(countryRoadPlayer.Volume, countryRoadPlayerTargetVolume, Time.deltaTime);

        float magnitude = OverworldTruck.main.agent.velocity.magnitude;
		// At speed 0.5, the pitch aims at 0.5, the driving volume at 0.035 and the idle volume at
		// 0.12 minus 0.07, which is 0.05; faster driving quiets the idle loop.
		engineTargetPitch = magnitude;
        engineTargetVolume = magnitude * 0.07f * baseTargetVolume;
		engineIdleTargetVolume = ((0.12f - engineTargetVolume * 2.0f) * baseTargetVolume);

        float smoothness = 2.0f;
		engineDrivingPlayer.Pitch = Mathf.Lerp(engineDrivingPlayer.Pitch, engineTargetPitch, Time.deltaTime * smoothness);
		engineDrivingPlayer.Volume = Mathf.Lerp(engineDrivingPlayer.Volume, engineTargetVolume, Time.deltaTime * smoothness);
		engineIdlePlayer.Volume = Mathf.Lerp(engineIdlePlayer.Volume, engineIdleTargetVolume, Time.deltaTime);
	}
}
