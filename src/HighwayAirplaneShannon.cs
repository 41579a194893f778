/*
 * Shows or hides its own object at start, following the "shannon-companion" condition.
 */
using UnityEngine;

public class HighwayAirplaneShannon : MonoBehaviour
{
	public void Start()
	{
		if(GameStateManager.main.CheckCondition("shannon-companion"))
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
