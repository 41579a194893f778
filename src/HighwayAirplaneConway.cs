/*
 * Turns on exactly one of two Conway objects at start, the limping one when "conway-limp" holds.
 */
using UnityEngine;

public class HighwayAirplaneConway : MonoBehaviour
{
	public Transform conway;
	public Transform conwayWithLimp;

	public void Start()
	{
		if(GameStateManager.main.CheckCondition("conway-limp"))
		{
			conwayWithLimp.gameObject.SetActive(true);
		}
		else
		{
			conway.gameObject.SetActive(true);
		}
	}
}
