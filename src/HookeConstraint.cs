/*
 * Pulls this transform's position, forward axis and up axis toward those of target with a damped
 * spring per component, each enabled by its own flag. Every physics step adds spring times the
 * offset to a stored velocity, scales the velocity by the damping, then moves by it, all
 * multiplied by timeScale. The velocities persist between steps, so the motion can overshoot and
 * settle instead of snapping. Steps don't use Time.fixedDeltaTime.
 */
using UnityEngine;

public class HookeConstraint : MonoBehaviour
{
	public Transform target;
	
	public bool constrainPosition;
	public bool constrainForward;
	public bool constrainUp;
	
	public Vector3 positionSpring;
	public Vector3 positionDamping;
	
	public Vector3 forwardSpring;
	public Vector3 forwardDamping;
	
	public Vector3 upSpring;
	public Vector3 upDamping;
	
	protected Vector3 positionVelocity;
	protected Vector3 forwardVelocity;
	protected Vector3 upVelocity;
	
	public float timeScale = 1.0f;
	
	public void FixedUpdate()
	{
		if (constrainPosition) {
			// Example: with spring 0.1, damping 0.9, timeScale 1 and 1 unit away, velocity becomes
			// -0.1, then -0.09 after damping, so the object moves 0.09 toward the target.
			positionVelocity.x += (-positionSpring.x * (transform.position.x - target.position.x)) * timeScale;
			positionVelocity.y += (-positionSpring.y * (transform.position.y - target.position.y)) * timeScale;
			positionVelocity.z += (-positionSpring.z * (transform.position.z - target.position.z)) * timeScale;
			
			// With timeScale 1 the factor equals the damping: 1 keeps all velocity and 0 removes
			// it each step.
			positionVelocity.x *= (1.0f - (1.0f - positionDamping.x) * timeScale);
			positionVelocity.y *= (1.0f - (1.0f - positionDamping.y) * timeScale);
			positionVelocity.z *= (1.0f - (1.0f - positionDamping.z) * timeScale);
			
			transform.position += (positionVelocity * timeScale);
		}
		
		if (constrainForward) {
			forwardVelocity.x += (-forwardSpring.x * (transform.forward.x - target.forward.x)) * timeScale;
			forwardVelocity.y += (-forwardSpring.y * (transform.forward.y - target.forward.y)) * timeScale;
			forwardVelocity.z += (-forwardSpring.z * (transform.forward.z - target.forward.z)) * timeScale;
			
			forwardVelocity.x *= (1.0f - (1.0f - forwardDamping.x) * timeScale);
			forwardVelocity.y *= (1.0f - (1.0f - forwardDamping.y) * timeScale);
			forwardVelocity.z *= (1.0f - (1.0f - forwardDamping.z) * timeScale);
			
			// Assigning forward makes Unity rebuild the rotation from that direction, which also
			// changes up, so the up block below works from the new up.
			transform.forward += (forwardVelocity * timeScale);
		}
		
		if (constrainUp) {
			upVelocity.x += (-upSpring.x * (transform.up.x - target.up.x)) * timeScale;
			upVelocity.y += (-upSpring.y * (transform.up.y - target.up.y)) * timeScale;
			upVelocity.z += (-upSpring.z * (transform.up.z - target.up.z)) * timeScale;
			
			upVelocity.x *= (1.0f - (1.0f - upDamping.x) * timeScale);
			upVelocity.y *= (1.0f - (1.0f - upDamping.y) * timeScale);
			upVelocity.z *= (1.0f - (1.0f - upDamping.z) * timeScale);
			
			transform.up += (upVelocity * timeScale);
		}
	}
}
