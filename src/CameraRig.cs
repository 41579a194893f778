/*
 * Blends layered camera controls into one sample of position, focal point and field of view. Remap
 * gathers child controls and sorts them from higher layer to lower. Sample lets each layer fill
 * only the weight left by the layers above it, then takes the weighted average. The auto-timed
 * Blend samples before and after a weight change to choose a duration from configured speeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CameraSample {
	public float fieldOfView;
	public Vector3 focalPoint = Vector3.zero;
	public Vector3 cameraPosition = Vector3.zero;
}

public class CameraControlAccumulator {
	public float weight;
	public float fieldOfView;
	public Vector3 focalPoint = Vector3.zero;
	public Vector3 cameraPosition = Vector3.zero;
	/// <summary>
	/// free scales the control's weight into the share its layer may use; the sums are divided in
	/// Average.
	/// </summary>
	public void Add(CameraControl control, float free = 1) {
		float w = control.weight * free;
		weight += w;
		fieldOfView += control.fieldOfView * w;
		focalPoint += control.focalPoint * w;
		cameraPosition += control.cameraPosition * w;
	}
	public void Add(CameraControlAccumulator accum) {
		weight += accum.weight;
		fieldOfView += accum.fieldOfView;
		focalPoint += accum.focalPoint;
		cameraPosition += accum.cameraPosition;
	}
    public void Average() {
        if (weight > 0) {
            fieldOfView /= weight;
            focalPoint /= weight;
            cameraPosition /= weight;
        } else {
            // With no weight at all the result is a field of view of 1 at the origin.
            fieldOfView = 1;
            focalPoint = Vector3.zero;
            cameraPosition = Vector3.zero;
        }

    }
}

public class CameraRig : MonoBehaviour {
	public Dictionary<string, CameraControl> controls;
	protected List<CameraControl> controlsByLayer;
	public float linearSpeed = 10;
	public float angularSpeed = 30;
	public float viewportSpeed = 0.2f;
	public float fovSpeed = 0.2f;
	public static CameraRig main {
		get { return CameraDriver.main.rig; }
	}
	public void Awake() {
		Remap();
	}
	public void Remap() {
		controls = new Dictionary<string, CameraControl>();
		controlsByLayer = new List<CameraControl>();
		foreach (CameraControl c in GetComponentsInChildren<CameraControl>()) {
			c.rig = this;
			// Keyed by GameObject name; a duplicate name makes Dictionary.Add throw.
			controls.Add(c.gameObject.name, c);
			controlsByLayer.Add(c);
		}
		controlsByLayer.Sort();
	}
	public void Sample(ref CameraSample sample) {
		// groupLayer starts at -1 so the first control opens a new layer group.
		int groupLayer = -1;
		float groupWeight = 1;
		CameraControlAccumulator groupAccum = new CameraControlAccumulator();
		CameraControlAccumulator accum = new CameraControlAccumulator();
		foreach (CameraControl c in controlsByLayer) {
			// Need new accumulator for layer?
			if (c.layer != groupLayer) {
				// Is previous layer filling (or dominant) enough?
				if (groupWeight == 0) {
					// Lower layers contribute nothing once the layers above have used up the whole
					// weight.
					break;
				}
				// Composite with accumulator
				if (groupAccum.weight > 0) {
					accum.Add(groupAccum);
				} 
				// New accumulator for next layer
				groupAccum = new CameraControlAccumulator();
				// A layer gets what the layers above left. With 0.7 used, a layer-1 control of
				// weight 1 adds 0.3, for 1 in total.
				groupWeight = Mathf.Clamp01(1 - accum.weight);
			}
			// Accumulate controls
			groupAccum.Add(c, groupWeight);
			groupLayer = c.layer;
		}

		// The last layer is never closed by a layer change, so it is added here.
		if (groupWeight > 0 && groupAccum.weight > 0) {
			accum.Add(groupAccum);
		}

		// Check for initial weightlessness
		accum.Average();
		
		sample.fieldOfView = accum.fieldOfView;
		sample.focalPoint = accum.focalPoint;
		sample.cameraPosition = accum.cameraPosition;
	}
	/// <summary>
	/// Makes this control the only one with weight on its layer.
	/// </summary>
	public void Activate(string name) {
		CameraControl control = controls[name];
		foreach (CameraControl c in controlsByLayer) {
			if (c.layer == control.layer) {
				c.weight = 0;
			}
		}
		control.weight = 1;
	}
	public void Deactivate(string name) {
		CameraControl control = controls[name];
		control.weight = 0;
	}
	public void Blend(string name, float weight, float duration) {
		controls[name].Blend(weight, duration);
	}
	public float Blend(string name, float weight) {
		CameraSample from = new CameraSample();
		CameraSample to = new CameraSample();
		CameraControl c = controls[name];
		float duration;
		float oldWeight = c.weight;
		// Samples with the current weight and with the new one, then restores the weight; only the
		// blend below changes it.
		Sample(ref from);
		c.weight = weight;
		Sample(ref to);
		c.weight = oldWeight;
		
		float linearSpeed = Vector3.Distance(from.cameraPosition, to.cameraPosition);
		float angularSpeed = Vector3.Angle((from.focalPoint - from.cameraPosition).normalized, (to.focalPoint - to.cameraPosition).normalized);
		// How far the new focal point would sit from the screen centre (0.5, 0.5) in the current
		// camera's viewport.
		float viewportSpeed = Vector2.Distance(Vector2.one / 2, Camera.main.WorldToViewportPoint(to.focalPoint));
		float fovSpeed = Mathf.Abs(from.fieldOfView - to.fieldOfView);
		
		float linearDuration = linearSpeed / this.linearSpeed;
		float angularDuration = angularSpeed / this.angularSpeed;
		float viewportDuration = viewportSpeed / this.viewportSpeed;
		float fovDuration = fovSpeed / this.fovSpeed;
		// The slowest measure sets the time. Moving 20 units at linearSpeed 10 takes 2 s, and
		// turning 30 degrees at angularSpeed 30 takes 1 s, so the duration is 2 s.
		duration = Mathf.Max(Mathf.Max(Mathf.Max(linearDuration, angularDuration), viewportDuration), fovDuration);
		Blend(name, weight, duration);
		
		return duration;
	}
}
