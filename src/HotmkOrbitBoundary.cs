/*
 * While the "Player"-tagged collider is inside this trigger, it sets the camera's atTop and sets
 * mobility to 0 for the whole party; on exit it clears atTop and restores 1.
 */
using UnityEngine;

public class HotmkOrbitBoundary : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			HotmkCamera.main.atTop = true;

			// make party orbit FAST
			SetPartyMobility(other.GetComponent<CharacterManager>(), 0);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			HotmkCamera.main.atTop = false;

			// revert back
			SetPartyMobility(other.GetComponent<CharacterManager>(), 1);
		}
	}

	/// <summary>
	/// Applies the value to every manager that CharacterCompanion.GetParty returns for this player.
	/// </summary>
	public void SetPartyMobility(CharacterManager player, float mobility)
	{
		foreach(CharacterManager manager in CharacterCompanion.GetParty(player))
		{
			manager.SetMobility(mobility);
		}
	}
}
