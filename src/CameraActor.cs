/*
 * Moves the camera rig smoothly after followerCollider, inside a viewport dead zone, with its work
 * done in CascadeUpdate rather than Update. A CameraActorHint can take over the target, which then
 * moves at minSpeed instead of maxSpeed. The target point moves at a capped speed toward the
 * follower or hint. Once the goal leaves the dead zone, or a hint is active and not close, the
 * actor follows until it is within minDistance of the target.
 */
using UnityEngine;

[RequireComponent(typeof(Cascade))]
public class CameraActor : MonoBehaviour {
	/// <summary>
	/// Half-sizes of the dead zone in viewport terms, where 1 is the screen's edge from its centre.
	/// </summary>
	public Vector2 extents;
	public Collider targetCollider;
	public Collider followerCollider;
    public bool startAtInitialTransform;
	[HideInInspector]
	public CameraActorHint hint;
	
    public float smoothTime = 0.5f;
	public float minSpeed = 5.0f;
	public float maxSpeed = 5.0f;
	public float minDistance = 0.1f;
	public float acceleration = 10.0f;
	
	protected bool following;
	protected float speed;

	protected Vector3 target;
	protected Vector3 velocity;
	
	public void Start() {
        if (!startAtInitialTransform) {
			// Without startAtInitialTransform the actor snaps onto the follower at start;
			// otherwise it keeps its scene position and moves there.
			target = transform.position = followerCollider.transform.position;
		} else {
			target = followerCollider.transform.position;
		}
	}

	public void CascadeUpdate() {
		if (enabled) {
			bool hintExists = (hint != null) && hint.enabled && hint.collider.enabled;
			bool hintVeryClose = hintExists && Vector3.Distance(hint.transform.position, transform.position) < minDistance;
			Vector3 nextTarget = hintExists ? hint.transform.position : followerCollider.transform.position;
			
			target = Vector3.MoveTowards(target, nextTarget, (hintExists ? minSpeed : maxSpeed) * Time.deltaTime);
			
			// Projects the goal into viewport space; x times 2 minus 1 maps 0 to 1 onto -1 to 1.
			// With extents.x 0.5, a viewport x of 0.8 gives 0.6 and starts following.
			Vector3 viewTarget = Camera.main.WorldToViewportPoint(nextTarget);
			
			if ((hintExists && !hintVeryClose)
				|| Mathf.Abs(viewTarget.x * 2 - 1) > extents.x 
				|| Mathf.Abs(viewTarget.y * 2 - 1) > extents.y) {
				following = true;
			}
			
			if (following) {
				// Speed ramps toward its cap at acceleration units per second per second, capping
				// SmoothDamp.
				speed = Mathf.MoveTowards(speed, hintExists ? minSpeed : maxSpeed, Time.deltaTime * acceleration);
				transform.position = Vector3.SmoothDamp(transform.position, target, ref velocity, smoothTime, speed);
				if ((target - transform.position).magnitude < minDistance) {
					following = false;
				}
				// Once movement nearly stops, speed falls back to 0 so the next follow ramps up
				// again.
				if (velocity.magnitude < 0.1f) {
					speed = 0;
				}
			} else {
				speed = 0;
				velocity = Vector3.zero;
			}
		}
	}

    public void SnapToTarget() {
        speed = 0;
        velocity = Vector3.zero;
        // Snaps onto targetCollider, not followerCollider.
        target = transform.position = targetCollider.transform.position;
        following = false;
    }
}
