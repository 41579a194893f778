/*
 * Each frame, moves local x along a sine of time between -1 and 1.
 */
using UnityEngine;

public class MagritteTestCamera : MonoBehaviour {
	public void Update () {
		Vector3 tempVector = transform.localPosition;
		tempVector.x = Mathf.Sin(Time.time);
		transform.localPosition = tempVector;
	}
	
}
