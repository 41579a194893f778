/*
 * Keeps the object on the line through direction along its forward axis, at the point nearest
 * target.
 */
using UnityEngine;

[RequireComponent(typeof(Cascade))]
public class CameraRail : MonoBehaviour {
	public Transform direction;
	public Transform target;
	public void CascadeUpdate()
	{
		// Projects target's offset onto forward. With forward (0,0,1) and offset (3,0,4), dot is
		// 4, so the object sits 4 units along the rail.
		float dot = Vector3.Dot(direction.forward, target.position - direction.position);
		transform.position = direction.position + direction.forward * dot;
	}
}
