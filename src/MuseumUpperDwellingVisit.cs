/*
 * Marks the linked dwelling as visited when the player enters this trigger.
 */
using UnityEngine;

public class MuseumUpperDwellingVisit : MonoBehaviour
{
	public MuseumUpperDwelling dwelling;
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") {
			dwelling.recentVisit = true;
		}
	}
}
