/*
 * Plays the meteor clip once, half a second after each begin-meteor-event.
 */
using UnityEngine;

public class MeteorSightingSounds : MonoBehaviour {
	public AudioClip meteorSound;
	
	private void Start () {
		EventManager.AddEventListener("begin-meteor-event", delegate {
			StartCoroutine(TimeUtils.Delay(delegate {
				AudioManager.PlayClip(meteorSound, false, 1);
			}, 0.5f));
		});
	}
	
}
