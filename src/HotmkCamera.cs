/*
 * Drives an orbiting camera from the player's depth and position. Each frame the player's y is
 * mapped to normalizedLocation and smoothed. That value sets the camera distance, pitch, field of
 * view and rig tilt. Meanwhile orbitForward swings between a fixed front/back heading and a
 * heading toward the player, weighted by orbitFactor, which moves toward 1 while atTop is set.
 * SnapToPlayer applies the same mapping at once and clears every velocity. Other components read
 * main, player, orbitTransform and normalizedLocation.
 */
using System;
using UnityEngine;

public class HotmkCamera : MonoBehaviour
{
	/// <summary>
	/// Only the first instance to run Awake is kept here; later instances leave it unchanged.
	/// </summary>
	public static HotmkCamera main;

	public CharacterManager			player;
	public Transform				orbitTransform;
	public Transform				cameraTransform;
	public Transform				orbitImmediateTransform;
	public Transform				tiltTransform;
	
	public float					panSmoothing;
	public float					panMaxSpeed;
	public float					orbitSmoothing;
	public float					orbitMaxSpeed;
	public float					orbitFactorSmoothing;
	public float					orbitFactorMaxSpeed;
	public float					fovSmoothing;
	public float					fovMaxSpeed;

	/// <summary>
	/// Set and cleared by HotmkOrbitBoundary as the player enters and leaves its trigger.
	/// </summary>
	[HideInInspector]
	public bool						atTop;
	/// <summary>
	/// y 0 maps to 0 and y -55 maps to 1; Mathf.Lerp clamps, so positions beyond that range hold
	/// the end values.
	/// </summary>
	[HideInInspector]
	public float					normalizedLocation;
	[HideInInspector]
	public Vector3					orbitForward;

	protected float					normalizedLocationVelocity;
	protected float					orbitFactor;
	protected float					orbitFactorVelocity;
	protected Vector3				orbitForwardVelocity;
	protected float					fov;
	protected float					fovVelocity;
	
	public void Awake()
	{
		if(main == null)
		{
			main = this;	
		}
	}

	public void Start()
	{
		orbitForward = Vector3.forward;
		fov = atTop?7:10;
		
		// For example, y -27.5 gives 0.5, which puts the camera at local z 165 with a 10.5 degree
		// pitch.
		normalizedLocation = player.transform.position.y / -55;
		
		Camera.main.transform.localPosition = new Vector3(0, 0, Mathf.Lerp(120, 210, normalizedLocation));
		Camera.main.transform.localEulerAngles = new Vector3(Mathf.Lerp(4, 17, normalizedLocation), 180, 0);

		Camera.main.fieldOfView = Lerp.EaseInOut(10, 14, normalizedLocation);

		tiltTransform.localEulerAngles = new Vector3(Mathf.Lerp(20, 22, normalizedLocation), 0, 0);
	}

	public void Update()
	{
		float targetLocation = player.transform.position.y / -55;

		// The velocity lives in a field so the damping carries across frames; panMaxSpeed caps how
		// fast the depth can change.
		normalizedLocation = Mathf.SmoothDamp(normalizedLocation, targetLocation, ref normalizedLocationVelocity, panSmoothing, panMaxSpeed);
		Vector3 rotation = new Vector3(Mathf.Lerp(4, 17, normalizedLocation), 180, 0);
		Vector3 locatorLocalPosition = new Vector3(0, 0, Mathf.Lerp(120, 210, normalizedLocation));

		Camera.main.transform.localPosition = locatorLocalPosition;
		Camera.main.transform.localEulerAngles = rotation;

		Vector3 towardsPlayer = player.transform.position - transform.position;
		// Flattened so the orbit heading stays horizontal; a player directly above or below this
		// transform normalizes to a zero vector.
		towardsPlayer.y = 0;
		towardsPlayer.Normalize();
		
		// orbitFactor is the Slerp weight below: 0 keeps the fixed heading and 1 faces the player.
		orbitFactor = Mathf.SmoothDamp(orbitFactor, atTop ? 1 : 0, ref orbitFactorVelocity, orbitFactorSmoothing, orbitFactorMaxSpeed);
		// The fixed direction flips with the side of z the player is on; the heading is rotated at
		// most 20 radians per second before smoothing.
		orbitForward = Vector3.SmoothDamp(orbitForward, Vector3.RotateTowards(orbitForward, Vector3.Slerp(player.transform.position.z < 0 ? -Vector3.forward : Vector3.forward, towardsPlayer, orbitFactor), 20 * Time.deltaTime, 10f), ref orbitForwardVelocity, orbitSmoothing, orbitMaxSpeed);
		orbitTransform.forward = orbitForward;
		// Turned to face the player every frame with no smoothing, unlike orbitTransform.
		orbitImmediateTransform.LookAt(player.transform.position);

		Camera.main.fieldOfView = Lerp.EaseInOut(10, 14, normalizedLocation);

		tiltTransform.localEulerAngles = new Vector3(Mathf.Lerp(20, 22, normalizedLocation), 0, 0);
	}

	public void SnapToPlayer()
	{
		Vector3 towardsPlayer = player.transform.position - transform.position;
		towardsPlayer.y = 0;
		towardsPlayer.Normalize();

		// Clears the velocities too, so Update's smoothing starts from rest after the snap.
		orbitForwardVelocity = Vector3.zero;
		orbitFactorVelocity = 0;
		normalizedLocationVelocity = 0;
		// Set to the heading Update would settle on for the current atTop, so nothing swings after
		// the snap.
		orbitForward = atTop ? towardsPlayer : (player.transform.position.z < 0 ? -Vector3.forward : Vector3.forward);
		orbitFactor = atTop ? 1 : 0;
		fov = atTop ? 7 : 10;

		normalizedLocation = player.transform.position.y / -55;
		
		Camera.main.transform.localPosition = new Vector3(0, 0, Mathf.Lerp(120, 210, normalizedLocation));
		Camera.main.transform.localEulerAngles = new Vector3(Mathf.Lerp(4, 17, normalizedLocation), 180, 0);

		orbitImmediateTransform.LookAt(player.transform.position);
		orbitTransform.forward = orbitForward;

		Camera.main.fieldOfView = Lerp.EaseInOut(10, 14, normalizedLocation);

		tiltTransform.localEulerAngles = new Vector3(Mathf.Lerp(20, 22, normalizedLocation), 0, 0);
	}
}
