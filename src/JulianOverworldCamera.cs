/*
 * Keeps the camera rig on the bird's ground position and eases it toward the bird's flattened
 * heading. Pivot yaw follows how tightly the bird orbits, camera roll follows the bird's banking,
 * and a compass is turned to the camera's horizontal heading.
 */
using UnityEngine;

public class JulianOverworldCamera : MonoBehaviour
{
	public JulianOverworldBird julian;
	public Transform pivot;
	public Transform camera_;
	public Transform compass;
	public float pivotMultiplier;
	public float rollMultiplier;
	
	protected float pivotAmount;
	protected float pivotVelocity;
	protected float rollAmount;
	protected float rollVelocity;
	protected Vector3 forwardVelocity;

	public void FixedUpdate()
	{
		Vector3 euler;
		
		// Calculate horizontal forward
		Vector3 forward = julian.transform.forward;
		forward.y = 0;
		
		// Cache out the horizontal position of the julian bird
		Vector3 position = julian.transform.position;
		position.y = 0;

		// Yaw
		pivotAmount = Mathf.SmoothDamp(pivotAmount, julian.orbitFactor*2*pivotMultiplier, ref pivotVelocity, 3f, 10f);
		// orbitFactor lies in 0..1, so the yaw smoothed above aims between 0 and 2 *
		// pivotMultiplier. With orbitFactor 0.5 and pivotMultiplier 20 it aims at 20 degrees,
		// moving at most 10 degrees per second.
		pivot.localEulerAngles = new Vector3(0, pivotAmount, 0);
		
		// Roll
		rollAmount = Mathf.SmoothDamp(rollAmount, julian.roll * rollMultiplier, ref rollVelocity, 6f);
		euler = camera_.localEulerAngles;
		euler.z = rollAmount;
		camera_.localEulerAngles = euler;
		
		// Calculate camera's horizontal forward
		Vector3 cameraForward = camera_.forward;
		cameraForward.y = 0;
		
		
		// Calc compass
		Quaternion cameraRootRotation = Quaternion.LookRotation(cameraForward);
		euler = compass.localEulerAngles;
		euler.z = cameraRootRotation.eulerAngles.y;
		compass.localEulerAngles = euler;
		
		// Manage position and orientation in a physically stable fashion
		transform.position = position;
		
		if(forward.sqrMagnitude > 0)
			transform.forward = Vector3.SmoothDamp(transform.forward, forward, ref forwardVelocity, 3f);
	}
}
