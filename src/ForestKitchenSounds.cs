/*
 * Starts both forest loops silent and fades the plain one in. "tv-sounds" adds a TV loop that
 * fades in, and "hypnosis-sounds" lowers the plain forest, brings up the compressed forest and
 * fades the TV out.
 */
using UnityEngine;

public class ForestKitchenSounds : MonoBehaviour
{
	public AudioClip forestAudioClip;
	public AudioClip compressedForestAudioClip;
	public AudioClip tvAudioClip;
	
	private PlayingSound forestPlayer;
	private PlayingSound compressedForestPlayer;
	private PlayingSound tvPlayer;
	
	private void Start()
	{
		EventManager.AddEventListener("tv-sounds", OnTVSounds);
		EventManager.AddEventListener("hypnosis-sounds", OnHypnosisSounds);
		forestPlayer = AudioManager.PlayClip(forestAudioClip, true, .3f);
		compressedForestPlayer = AudioManager.PlayClip(compressedForestAudioClip, true, 1f);
		forestPlayer.Volume = compressedForestPlayer.Volume = 0;
		StartCoroutine(forestPlayer.FadeIn(3));
	}
	
	private void OnTVSounds()
	{
		tvPlayer = AudioManager.PlayClip(tvAudioClip, true, .4f);
		tvPlayer.Volume = 0;
		StartCoroutine(tvPlayer.FadeIn(3));
	}
	
	private void OnHypnosisSounds()
	{
		// tvPlayer is assigned only in OnTVSounds, so "tv-sounds" must have fired before this
		// event.
		StartCoroutine(forestPlayer.FadeTo(4, .2f));
		StartCoroutine(compressedForestPlayer.FadeIn(4));
		StartCoroutine(tvPlayer.FadeOut(15));
	}
}
