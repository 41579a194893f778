/*
 * Mixes the bureau's ambience and elevator sounds in response to events. Going inside or outside
 * crossfades the inside and outside audio tags over crossfadeDuration, and before-start-pipe-organ
 * lowers inside to 0.3 and fades out the TV drone. Elevator music loops from Start at volume 0, is
 * faded in on boarding and is faded out on arrival. The boarding music and the call and arrive
 * bells are skipped while BureauMusician.main reports a performance.
 */
using UnityEngine;

public class BureauSounds : MonoBehaviour
{
	public AudioClip droneLoop;
	public AudioClip elevatorMusic;
	public AudioClip elevatorCallBell;
	public AudioClip elevatorArriveBell;

	public float elevatorMusicFadeDuration = 3f;
	public float crossfadeDuration = 5f;

	PlayingSound elevatorPlayer;

	void Start()
	{
		// setup event listeners for building inside/entering
		EventManager.AddEventListener("go-inside", OnGoInside);
		EventManager.AddEventListener("go-outside", OnGoOutside);
		EventManager.AddEventListener("before-start-pipe-organ", OnBeforeStartPipeOrgan);
		EventManager.AddEventListener("tv-off", OnPlayDrone);

		// setup event listeners for elevator music
		EventManager.AddEventListener("elevator-board", OnElevatorBoard);
		EventManager.AddEventListener("elevator-call-up", OnElevatorCall);
		// Up and down calls share the same bell.
		EventManager.AddEventListener("elevator-call-down", OnElevatorCall);
		EventManager.AddEventListener("elevator-open", OnElevatorOpen);
		EventManager.AddEventListener("elevator-arrive", OnExitElevator);

		// Started at once and then silenced; later events only fade its volume.
		elevatorPlayer = AudioManager.PlayClip(elevatorMusic, true, 0.15f);

		// silence elevator player
		elevatorPlayer.Volume = 0;
	}

	void OnExitElevator()
	{
		// fade out elevator music
		StartCoroutine(elevatorPlayer.FadeOut(elevatorMusicFadeDuration));
	}

	void OnGoInside()
	{
		AudioManager.FadeOutTag("outside", crossfadeDuration, false);
		AudioManager.FadeInTag("inside", crossfadeDuration, false);
	}

	void OnGoOutside()
	{
		AudioManager.FadeOutTag("inside", crossfadeDuration, false);
		AudioManager.FadeInTag("outside", crossfadeDuration, false);
	}

	void OnBeforeStartPipeOrgan()
	{
		AudioManager.FadeTagToTarget("inside", crossfadeDuration, 0.3f, false);
		AudioManager.FadeOutTag("tv-drone", crossfadeDuration, false);
	}

	void OnPlayDrone()
	{
	}

	void OnElevatorBoard()
	{
		// Keeps the elevator music out of the organ performance.
		if (!BureauMusician.main.isPerforming)
		{
			// fade in elevator music
			StartCoroutine(elevatorPlayer.FadeIn(elevatorMusicFadeDuration));
		}
	}

	void OnElevatorCall()
	{
		if (!BureauMusician.main.isPerforming)
		{
			AudioManager.PlayClip(elevatorCallBell, false, 0.125f);
		}
	}

	void OnElevatorOpen()
	{
		if (!BureauMusician.main.isPerforming)
		{
			AudioManager.PlayClip(elevatorArriveBell, false, 0.25f);
		}
	}
}
