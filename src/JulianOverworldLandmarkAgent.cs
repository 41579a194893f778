/*
 * Each LateUpdate, places this object under the bird at height -20.
 */
using UnityEngine;

public class JulianOverworldLandmarkAgent : MonoBehaviour
{
	public Transform bird;

	public void LateUpdate()
	{
		Vector3 p = bird.position;
		p.y = -20;
		
		transform.position = p;
	}
}
