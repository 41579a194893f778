/*
 * Each frame, rotates the object by eulerSpin degrees per second.
 */
using UnityEngine;

public class MeshTrailTestSpin : MonoBehaviour {
	public Vector3 eulerSpin;
	public void Update () {
		transform.Rotate(eulerSpin * Time.deltaTime);
	}
}
