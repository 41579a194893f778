/*
 * One frame after start, fades in the ambience-tagged sounds over five seconds.
 */
using UnityEngine;

public class MeteorCraterSound : MonoBehaviour {
	private void Start () {
		StartCoroutine(TimeUtils.DelayOneFrame(delegate {
			AudioManager.FadeInTag("ambience", 5, false);
		}));
	}
	
	private void Update () {
	
	}
}
