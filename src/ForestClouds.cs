/*
 * Loops the local x position through 0 to 70 as time advances at speed.
 */
using UnityEngine;

public class ForestClouds : MonoBehaviour {

	public float speed;

	public void Update () {
		Vector3 p = transform.localPosition;
		p.x = Mathf.Repeat( ( Time.time*speed ) - 70, 70 );
		transform.localPosition = p;
	}

}
