/*
 * Plays a very slow camera animation once driving starts. After 40 or 10 seconds, chosen by the
 * same condition as the truck scene, it stops the animation and moves the camera far off to the
 * side.
 */
using UnityEngine;

public class ElkhornZeroCamera : MonoBehaviour {

	public void Start () {
		animation["ElkhornZeroCamera"].speed = 0.025f;
		EventManager.AddEventListener( "start-driving", OnStartDriving, false );
	}

	public void OnStartDriving () {
		animation.Play("ElkhornZeroCamera");

		float timeout;
		if ( GameStateManager.main.CheckCondition("underworld-stopped-at-elkhorn-zero")) {
			timeout = 40;
		}else{
			timeout = 10;
		}
		

		StartCoroutine(TimeUtils.Delay(delegate() {
			animation.Stop();
			transform.localPosition = Vector3.right * 1000f;
		}, timeout));
	}

	public void OnDollyEnd () {
		EventManager.TriggerEvent("dolly-end");
	}
}
