/*
 * Walks the attached character back and forth between two spots, changing target every 20 seconds
 * from a coroutine.
 */
using System.Collections;
using UnityEngine;

public class HotmkInternTest : MonoBehaviour
{
	public Transform firstSpot;
	public Transform secondSpot;

	protected CharacterManager manager;

	public void Start()
	{
		manager = GetComponent<CharacterManager>();

		StartCoroutine(MoveSpot());
	}

	public IEnumerator MoveSpot()
	{
		bool atFirstSpot = false;
		manager.MoveTo(secondSpot);

		while(true)
		{
			
			manager.ClearMove();
			// With atFirstSpot false, the first pass heads to firstSpot and replaces the move to
			// secondSpot issued just before the loop.
			manager.MoveTo(atFirstSpot ? secondSpot : firstSpot);
			atFirstSpot = !atFirstSpot;

			yield return new WaitForSeconds(20);
		}
	}
}
