/*
 * Sets this object's x to the camera's x times factor, so layers with different factors scroll at
 * different rates.
 */
using UnityEngine;

[RequireComponent(typeof(Cascade))]
public class ForestParallax : MonoBehaviour {

	public float factor;

	public void CascadeLateUpdate () {
		Vector3 forestPosition = transform.position;
		forestPosition.x = Camera.main.transform.position.x * factor;
		transform.position = forestPosition;
	}
}
