/*
 * Plays the museum's sound effects in response to named events and tracks which floor's ambient
 * audio is audible. Start registers every handler and starts the looping tape sound silently, so
 * the tape events only fade it in and out. One frame later, Start fades out sounds tagged
 * "upstairs". Elevator events play the ride clip and, after a delay that depends on direction,
 * crossfade the "upstairs" and "downstairs" tags and set upstairs, which decides whether lightning
 * produces thunder.
 */
using UnityEngine;
using System.Collections.Generic;

public class MuseumSounds : MonoBehaviour
{
	public List<AudioClip> thunderSounds;
	public AudioClip elevatorAudio;
	public AudioClip julianThunderAudio;
	public AudioClip tapeRunningClip;
	public AudioClip tapeStopClip;
	public AudioClip tapeStartClip;
	public AudioClip umbrellaOpenClip;
	public AudioClip umbrellaCloseClip;
	
	/// <summary>
	/// Created once in Start and kept for the component's lifetime; the tape handlers fade this one
	/// player rather than starting new sounds.
	/// </summary>
	private PlayingSound tapeRunningPlayer;
	public bool upstairs;
	
	/// <summary>
	/// Seconds between the ride clip starting and the floor crossfade; elevatorFadeTime is the
	/// length of the crossfade itself.
	/// </summary>
	private float elevatorFadeDelayUp = 10f;
	private float elevatorFadeDelayDown = 6f;
	private float elevatorFadeTime = 5f;
	
	private void Start()
	{
		EventManager.AddEventListener("elevator-movement-up-start", OnElevatorUp);
		EventManager.AddEventListener("elevator-movement-down-start", OnElevatorDown);
		EventManager.AddEventListener("lightning", OnLightning);
		EventManager.AddEventListener("julian-lightning", OnJulianLightning);
		EventManager.AddEventListener("start-tape", OnStartTape);
		EventManager.AddEventListener("stop-tape", OnStopTape);
		EventManager.AddEventListener("audio-jump-to-upper", OnJumpToUpper);
		EventManager.AddEventListener("umbrella-open", OnUmbrellaOpen);
		EventManager.AddEventListener("umbrella-close", OnUmbrellaClose);
		
		tapeRunningPlayer = AudioManager.PlayClip(tapeRunningClip, true, 0.7f);
		tapeRunningPlayer.Volume = 0;
		
		StartCoroutine(TimeUtils.DelayOneFrame(() => {
			AudioManager.FadeOutTag("upstairs", 0.1f);
		}));
	}
	
	private void OnElevatorUp()
	{
		AudioManager.PlayClip(elevatorAudio, false, 0.8f);
		
		StartCoroutine(TimeUtils.Delay(()=> {
			AudioManager.FadeInTag("upstairs", elevatorFadeTime);
			AudioManager.FadeOutTag("downstairs", elevatorFadeTime);
			// upstairs changes only when the delay ends, so lightning during the ride still
			// follows the floor being left.
			upstairs = true;
		}, elevatorFadeDelayUp));
	}
	
	private void OnElevatorDown()
	{
		AudioManager.PlayClip(elevatorAudio, false, 0.8f);
		
		StartCoroutine(TimeUtils.Delay(()=> {
			AudioManager.FadeInTag("downstairs", elevatorFadeTime);
			AudioManager.FadeOutTag("upstairs", elevatorFadeTime);
			upstairs = false;
		}, elevatorFadeDelayDown));
	}
	
	private void OnLightning()
	{
		// Thunder only plays upstairs; each strike picks a random clip, a volume between 0.8 and
		// 1.0, and a start delay of up to one second.
		if (upstairs) {
			StartCoroutine(TimeUtils.Delay(()=> {
				AudioManager.PlayClip(thunderSounds[Random.Range(0, thunderSounds.Count)], false, 0.8f + Random.Range(0f, 0.2f));
			}, Random.Range(0f, 1f)));
		}
	}

	private void OnJulianLightning()
	{
		AudioManager.PlayClip(julianThunderAudio, false, 1.0f);
	}
		
	private void OnStartTape()
	{
		StartCoroutine(tapeRunningPlayer.FadeIn(2f));
		AudioManager.PlayClip(tapeStartClip, false, 0.6f);
	}
	
	private void OnStopTape()
	{
		StartCoroutine(tapeRunningPlayer.FadeOut(2f));
		AudioManager.PlayClip(tapeStopClip, false, 0.6f);
	}

	/// <summary>
	/// Switches to the upper floor almost at once with 0.1 s fades and plays no elevator clip.
	/// </summary>
	private void OnJumpToUpper()
	{
		AudioManager.FadeInTag("upstairs", 0.1f);
		AudioManager.FadeOutTag("downstairs", 0.1f);
		upstairs = true;
	}

	private void OnUmbrellaOpen()
	{
		AudioManager.PlayClip(umbrellaOpenClip, false, 0.8f);
	}

	private void OnUmbrellaClose()
	{
		AudioManager.PlayClip(umbrellaCloseClip, false, 0.8f);
	}
}
