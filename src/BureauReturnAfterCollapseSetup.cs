/*
 * When storage-conway-collapsed holds at Start, suppresses actorLula and deactivates the clerkLula
 * object.
 */
using UnityEngine;

public class BureauReturnAfterCollapseSetup : MonoBehaviour {

	public GameObject clerkLula;

	public Actor actorLula;

	private void Start()
	{
		if (GameStateManager.main.CheckCondition("storage-conway-collapsed"))
		{
			actorLula.suppress = true;
			clerkLula.SetActive(false);
		}
	}

}
