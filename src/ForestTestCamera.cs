/*
 * Swings the camera side to side around its start position by offset, at speed, during the
 * cascade's late update.
 */
using UnityEngine;



[RequireComponent(typeof(Cascade))]
public class ForestTestCamera : MonoBehaviour {

	public float speed;
	public float offset;

	protected Vector3 initialPosition;

	public void Start () {
		initialPosition = transform.position;
	}

	public void CascadeLateUpdate () {
		transform.position = initialPosition + Vector3.right * Mathf.Sin( Time.time * speed ) * offset;
	}

}
