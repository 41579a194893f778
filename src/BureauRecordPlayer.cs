/*
 * Keeps a normal and a skipping record loop running from Start at volume 0 and switches between
 * them with volume changes and fades, mirroring the choice in the bureau-record-is-skipping game
 * var. The playing flag tracks whether either loop should be audible: elevator-select silences
 * both, arriving at floor 5 starts the skip, and reset-record-player plays the normal loop for 98
 * s before it skips again.
 */
using UnityEngine;

public class BureauRecordPlayer : MonoBehaviour
{

	public AudioClip normalRecordPlayerClip;
	public AudioClip skippingRecordPlayerClip;

	public Actor recordPlayerActor;

	bool playing = false;
	PlayingSound normalRecordPlayer;
	PlayingSound skippingRecordPlayer;

	void Start()
	{
		EventManager.AddEventListener("reset-record-player", OnResetRecordPlayer);
		EventManager.AddEventListener("elevator-arrive-5", OnArriveAtFloor);
		EventManager.AddEventListener("elevator-select", OnSelect);
		EventManager.AddEventListener("start-pipe-organ", OnStartPipeOrgan);
		EventManager.AddEventListener("stop-pipe-organ", OnEndPipeOrgan);

		normalRecordPlayer = AudioManager.PlayClip(normalRecordPlayerClip, true, 0.5f);
		skippingRecordPlayer = AudioManager.PlayClip(skippingRecordPlayerClip, true, 0.5f);
		normalRecordPlayer.Volume = 0f;
		skippingRecordPlayer.Volume = 0f;
	}

	void OnResetRecordPlayer()
	{
		playing = true;

		// fade out skipping record player
		StartCoroutine(skippingRecordPlayer.FadeOut(0.25f));

		// in 1s: fade in/out players, set game state
		StartCoroutine(TimeUtils.Delay(() => {
			// Stop then Play restarts the normal loop from its beginning.
			normalRecordPlayer.Stop();
			normalRecordPlayer.Play();
			normalRecordPlayer.Volume = 0.5f;
			GameStateManager.main.SetGameVar("bureau-record-is-skipping", "false", true);
			// Refreshes the actor's actions so they follow the new game var value.
			recordPlayerActor.SetActions();
			skippingRecordPlayer.Volume = 0f;
		}, 1f));

		// in 98s, switch to skipping by overwriting record player game state
		StartCoroutine(TimeUtils.Delay(() => {
			// Skipped if elevator-select cleared playing during the 98 s.
			if (playing)
			{
				StartCoroutine(normalRecordPlayer.FadeOut(2f));
				skippingRecordPlayer.Play();
				StartCoroutine(skippingRecordPlayer.FadeIn(2f));
				GameStateManager.main.SetGameVar("bureau-record-is-skipping", "true", true);
				recordPlayerActor.SetActions();
			}
		}, 98f));
	}

	void OnSelect()
	{
		if (playing)
		{
			playing = false;
			StartCoroutine(skippingRecordPlayer.FadeOut(2f));
			StartCoroutine(normalRecordPlayer.FadeOut(2f));

			// After the 2 s fades, both volumes are set to 0 explicitly.
			StartCoroutine(TimeUtils.Delay(() => {
				skippingRecordPlayer.Volume = 0f;
				normalRecordPlayer.Volume = 0f;
			}, 2f));
		}
	}

	void OnArriveAtFloor()
	{
		if (!playing)
		{
			// start skipping record
			playing = true;
			normalRecordPlayer.Volume = 0f;
			StartCoroutine(skippingRecordPlayer.FadeIn(0.1f));
			GameStateManager.main.SetGameVar("bureau-record-is-skipping", "true", true);
		}
	}

	void OnStartPipeOrgan()
	{
		// The record player can't be interacted with during the organ performance.
		recordPlayerActor.suppress = true;
	}

	void OnEndPipeOrgan()
	{
		recordPlayerActor.suppress = false;
	}

}
