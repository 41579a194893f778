/*
 * Spins the object about its own up axis at 100 degrees per second.
 */
using UnityEngine;

public class SpringTest : MonoBehaviour 
{
	public void Update()
	{
		transform.Rotate(Vector3.up * Time.deltaTime * 100.0f);
	}
}
