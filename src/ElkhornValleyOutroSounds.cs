/*
 * Plays wind and music clips. The wind volume eases toward a target that drops to zero on entering
 * the shack and returns to its base 225 seconds after start.
 */
using UnityEngine;

public class ElkhornValleyOutroSounds : MonoBehaviour {

	public AudioClip music;
	public AudioClip wind;

	private PlayingSound backgroundPlayer;
	private float backgroundPlayerTargetVolume;
	private float backgroundBaseVolume = 0.4f;

	private void Start () {

		backgroundPlayerTargetVolume = backgroundBaseVolume;
		backgroundPlayer = AudioManager.PlayClip( wind, true, backgroundBaseVolume );

		AudioManager.PlayClip( music, false, 0.35f );

		EventManager.AddEventListener( "enter-shack", delegate() {
			backgroundPlayerTargetVolume = 0;
		});

		StartCoroutine( TimeUtils.Delay( delegate() {
			backgroundPlayerTargetVolume = backgroundBaseVolume;
		}, 225f ) );
	}

	private void Update () {
		// A lerp factor of deltaTime/20 gives a slow approach that closes roughly 5% of the
		// remaining gap each second.
		backgroundPlayer.Volume = Mathf.Lerp( backgroundPlayer.Volume, backgroundPlayerTargetVolume, Time.deltaTime / 20 );
	}
}
