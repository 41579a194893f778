using UnityEngine;
using System.Collections;

public class BureauMusicianSound : MonoBehaviour {
	
	public AudioClip organMusic;
	public float[] chordChangeTimes;

	void Start()
	{
		// listen for start-pipe-organ event to play organMusic (once only)
		EventManager.AddEventListener("start-pipe-organ", OnStartMusic);
	}

	void OnStartMusic()
	{
		AudioManager.PlayClip(organMusic, false, 1.0f);
		StartCoroutine(ChordChanges());
	}

	IEnumerator ChordChanges()
	{
		float elapsed = 0;
		int index = 0;

		// Each entry fires once; with zero entries nothing fires. At most one change fires per
		// frame, and the times must ascend in seconds from the music start.
		while (index < chordChangeTimes.Length)
		{
			elapsed += Time.deltaTime;
			if (elapsed > chordChangeTimes[index])
			{
				index++;
				EventManager.TriggerEvent("organ-chord-change");
			}

			yield return null;
		}

		yield return null;
	}

}
