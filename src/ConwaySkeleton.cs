/*
 * Keeps a glow under the foot on the ground plane, following the foot across the ground while
 * holding its starting offset and height.
 */
using UnityEngine;

public class ConwaySkeleton : MonoBehaviour {
	public Transform foot;
	public Transform footGlow;
	
	protected Vector3 offset;
	
	public void Start() {
		Vector3 footPos = transform.InverseTransformPoint(foot.transform.position);
		footPos.y = 0;
		offset = footGlow.localPosition - footPos;
	}
	
	public void LateUpdate() {
		Vector3 footPos = transform.InverseTransformPoint(foot.transform.position);
		footPos.y = 0;
		footPos += offset;
		footGlow.localPosition = footPos;
	}
}
