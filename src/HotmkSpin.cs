/*
 * Rotates its transform by eulerSpin degrees per second, scaled by deltaTime so the rate doesn't
 * depend on frame rate.
 */
using UnityEngine;

public class HotmkSpin : MonoBehaviour
{
	public Vector3 eulerSpin;

	public void Update()
	{
		transform.Rotate(eulerSpin * Time.deltaTime);
	}
}
