/*
 * Follows Julian with a point that eases toward a spot between 4 units ahead of him and his
 * target. Each frame it also sets its collider radius to half his orbit radius.
 */
using UnityEngine;

public class JulianOverworldAgent : MonoBehaviour
{
	public JulianOverworldBird julian;

	protected SphereCollider sphereCollider;
	protected Vector3 positionVelocity;

	public void Start()
	{
		sphereCollider = GetComponent<SphereCollider>();
	}

	public void Update()
	{
		sphereCollider.radius = julian.orbitRadius / 2;

		Vector3 pointInFrontOfJulian_ImmediateHeading = julian.transform.position + julian.transform.forward * 4;

		// Twice orbitFactor is the blend and Lerp clamps it: 0.25 gives the midpoint, and 0.5 or
		// more lands on the target.
		Vector3 pointTowardsTarget = Vector3.Lerp(pointInFrontOfJulian_ImmediateHeading, julian.target.position, julian.orbitFactor * 2);

		// A one-second smooth time, with the velocity kept in a field across frames.
		transform.position = Vector3.SmoothDamp(transform.position, pointTowardsTarget, ref positionVelocity, 1f);
	}
}
