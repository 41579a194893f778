/*
 * Each frame shows the front bridge while the player's z is above 0 and the back bridge otherwise;
 * z of exactly 0 counts as back.
 */
using UnityEngine;

public class HotmkHighway : MonoBehaviour
{
	public Transform bridgeFront;
	public Transform bridgeBack;

	public void Update()
	{
		bool inFront = HotmkCamera.main.player.transform.position.z > 0;
		if(inFront)
		{
			bridgeFront.gameObject.SetActive(true);
			bridgeBack.gameObject.SetActive(false);
		}
		else
		{
			bridgeFront.gameObject.SetActive(false);
			bridgeBack.gameObject.SetActive(true);
		}
	}
}
