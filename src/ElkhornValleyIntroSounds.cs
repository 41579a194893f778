/*
 * On start, plays the wind clip at volume 0.4.
 */
using UnityEngine;

public class ElkhornValleyIntroSounds : MonoBehaviour {

	public AudioClip wind;

	private void Start () {
		AudioManager.PlayClip( wind, true, 0.4f );
	}
}
