/*
 * On an action lock, moves the target to the cursor and clears the bird's hit target.
 */
using UnityEngine;

public class JulianOverworldVignette : MonoBehaviour
{
	public void OnActionLock(string name)
	{
		JulianOverworldTrigger.main.SetTarget(transform.position, false);
	}
}
