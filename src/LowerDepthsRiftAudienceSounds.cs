using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays scattered coughs on cue and applause from this object's audio source.
/// </summary>
public class LowerDepthsRiftAudienceSounds : MonoBehaviour 
{
	public List<AudioSource> coughSources;
	public List<AudioClip> coughClips;
	public float coughingDuration = 15f;

	private Queue<AudioClip> recentClips;

	void Start () 
	{
		recentClips = new Queue<AudioClip>();
		EventManager.AddEventListener("audience-coughs", delegate () 
		{
			StartCoroutine(DoCoughs());
		}, false);

		EventManager.AddEventListener("applause", delegate()
		{
			audio.Play();
		}, false);
	}

	IEnumerator DoCoughs()
	{
		float time = 0f;
		// Waits five seconds before the first cough; delays are counted into the duration, the
		// initial wait is not.
		yield return new WaitForSeconds(5f);
		while(time < coughingDuration)
		{
			float delay = Random.Range(4f, 10f);
			time += delay;
			yield return new WaitForSeconds(delay);
			AudioSource coughSource = coughSources[Random.Range(0, coughSources.Count)];

			AudioClip coughClip = null;
			// Rerolls until the clip is not among the recent ones: the last three used, or one fewer
			// than the clips when there are three or fewer, so a clip is always free.
			while(coughClip == null || recentClips.Contains(coughClip))
			{
				coughClip = coughClips[Random.Range(0, coughClips.Count)];
			}
			recentClips.Enqueue(coughClip);
			if(recentClips.Count > Mathf.Min(3, coughClips.Count - 1))
				recentClips.Dequeue();

			coughSource.clip = coughClip;
			coughSource.Play();
		}
	}
}
