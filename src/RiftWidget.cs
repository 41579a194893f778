using UnityEngine;

/// <summary>
/// Keeps a world-space widget facing the viewer's eyes at a steady size in view: its scale as placed,
/// times viewportScale, grows with its distance from the eyes.
/// </summary>
public class RiftWidget : MonoBehaviour {
	public float viewportScale = 1;

	private Vector3 placedScale;

	void Awake() {
		placedScale = transform.localScale;
	}

	void LateUpdate() {
		Vector3 eye = RiftSightline.main.ray.origin;

		transform.rotation = Quaternion.LookRotation(transform.position - eye);
		transform.localScale = placedScale * viewportScale * Vector3.Distance(transform.position, eye);
	}
}
