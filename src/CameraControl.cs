/*
 * Holds one weighted camera shot: a position, a look-at point, a field of view, a weight and a
 * layer. A timed blend eases the weight toward a target value.
 */
using UnityEngine;
using System;

public class CameraControl : MonoBehaviour, IComparable<CameraControl> {
	public int layer;
	public float weight;
	public Transform lookAt;
	public float fieldOfView;
	[HideInInspector]
    public CameraRig rig;
	[HideInInspector]
	public bool isBlending;
	protected float blendFrom;
	protected float blendTo;
	protected float blendTime;
	protected float blendDuration;
	
	public Vector3 cameraPosition {
		get {
			return transform.position;
		}
	}
	
	public Vector3 focalPoint {
		get {
			return lookAt.position;
		}
	}

	// IComparable
	public int CompareTo(CameraControl other) {
		// Sorts from higher layer to lower; for layers 2 and 1 the layer-2 control comes first.
		return other.layer - layer;
	}
	
	public void Blend(float w, float duration) {
		blendFrom = weight;
		blendTo = w;
		blendTime = 0;
		blendDuration = duration;
		isBlending = true;
	}
	
	public void Update() {
		if (isBlending) {
			// blendTime is the normalized progress from 0 to 1. MoveTowards lands exactly on 1, so
			// the equality check below ends the blend.
			blendTime = Mathf.MoveTowards(blendTime, 1, Time.deltaTime / blendDuration);
			// Interpolate blend value
			weight = Lerp.EaseInOut(blendFrom, blendTo, blendTime, 0, 1);
			if (blendTime == 1) {
				isBlending = false;
			}
		}
	}
}
