using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The viewer's gaze, on the head that holds the headset's eye cameras and the flat camera. Each frame
/// the head turns to the headset's orientation, or in debug by the mouse's movement, and the ray runs
/// from the eyes along it. Each collider the ray newly crosses gets OnCursorEnter, and each it no longer
/// crosses (looked away from, or turned off) OnCursorExit.
/// </summary>
public class RiftSightline : MonoBehaviour {
	public static RiftSightline main;

	public bool debug;

	/// <summary>
	/// Degrees the head turns for each unit of mouse movement in debug.
	/// </summary>
	public float mouseSpeed = 10f;

	[HideInInspector]
	public Ray ray;

	private List<Camera> eyes;
	private Quaternion straightAhead;
	private float yaw;
	private float pitch;
	private List<Collider> crossed = new List<Collider>();

	void Awake() {
		main = this;
	}

	void Start() {
		straightAhead = transform.localRotation;

		FindEyes();
		UpdateRay();
	}

	/// <summary>
	/// Looks through the flat camera, switched on before this: the headset's cameras go off.
	/// </summary>
	public void SetupDebug() {
		foreach (Camera eye in eyes) eye.enabled = false;

		FindEyes();
	}

	private void FindEyes() {
		eyes = new List<Camera>();

		foreach (Camera eye in GetComponentsInChildren<Camera>()) {
			if (eye.enabled) eyes.Add(eye);
		}
	}

	void Update() {
		if (debug) {
			yaw += Input.GetAxis("Mouse X") * mouseSpeed;
			pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * mouseSpeed, -90, 90);

			transform.localRotation = straightAhead * Quaternion.Euler(pitch, yaw, 0);
		} else {
			Quaternion orientation = Quaternion.identity;

			if (OVRDevice.GetOrientation(0, ref orientation)) transform.localRotation = straightAhead * orientation;
		}

		UpdateRay();

		List<Collider> nowCrossed = new List<Collider>();

		foreach (RaycastHit hit in Physics.RaycastAll(ray)) nowCrossed.Add(hit.collider);

		List<RiftCursorEvent> events = new List<RiftCursorEvent>();

		foreach (Collider c in crossed) {
			if (!nowCrossed.Contains(c)) events.Add(new RiftCursorEvent(c, "OnCursorExit"));
		}

		foreach (Collider c in nowCrossed) {
			if (!crossed.Contains(c)) events.Add(new RiftCursorEvent(c, "OnCursorEnter"));
		}

		crossed = nowCrossed;

		foreach (RiftCursorEvent e in events) {
			if (e.collider) e.collider.SendMessage(e.message, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void UpdateRay() {
		Vector3 origin = Vector3.zero;

		foreach (Camera eye in eyes) origin += eye.transform.position;

		ray = new Ray(eyes.Count > 0 ? origin / eyes.Count : transform.position, transform.forward);
	}
}
