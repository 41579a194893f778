/*
 * Keeps one of the two hounds: the couch hound when "one:dog-nameless" holds, otherwise the Conway
 * hound.
 */
using UnityEngine;

public class ForestKitchenHoundPlacement : MonoBehaviour
{
	public GameObject conwayHound;
	public GameObject couchHound;
	
	// Use this for initialization
	void Start ()
	{
		if(GameStateManager.main.CheckCondition("one:dog-nameless"))
		{
			conwayHound.SetActive(false);
		}
		else
		{
			couchHound.SetActive(false);
		}
	}
}
