/*
 * Turns a trigger volume into a camera hint while the actor's target and follower colliders are
 * both inside it. OnTriggerStay sets the two flags during the physics step, and FixedUpdate acts
 * on them and then clears them, so a collider that leaves stops counting within one step. The hint
 * is cleared only when the follower has left and this hint is the current one.
 */
using UnityEngine;

public class CameraActorHint : MonoBehaviour {
	public CameraActor cameraActor;
	protected bool haveTarget;
	protected bool haveFollower;

	public void FixedUpdate() {
		if(haveTarget && haveFollower) {
			cameraActor.hint = this;
		} else if (!haveFollower && cameraActor.hint == this) {
			cameraActor.hint = null;
		}
		
		haveTarget = false;
		haveFollower = false;
	}

	public void OnTriggerStay(Collider other) {
		if(other == cameraActor.targetCollider) {
			haveTarget = true;
		}
		if(other == cameraActor.followerCollider) {
			haveFollower = true;
		}
	}
}
