/*
 * Gives followers of a player standby spots while the player is inside this trigger. Spots come
 * from locations, or this transform alone if that list is empty. On entry, each CharacterFollower
 * whose target is the player's agent takes the first free spot, which becomes its targetOverride;
 * on exit the spot is returned. When all spots are taken, NewSpot adds one a unit behind an
 * existing spot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterStandbySpot
{
	public Transform location;
	public CharacterFollower follower;
	public int offset = 0;
	public int nextOffset = 0;
	public bool available
	{
		get
		{
			return follower == null;
		}
	}
}

public class CharacterStandby : MonoBehaviour
{
	public List<Transform> locations;
	
	/// <summary>
	/// Index of the spot that the next generated spot is placed behind.
	/// </summary>
	protected int spotCursor;
	protected List<CharacterStandbySpot> spots;
		
	public void Start()
	{
		spotCursor = 0;
		
		spots = new List<CharacterStandbySpot>();
		
		if (locations.Count > 0)
		{
			foreach (Transform l in locations)
			{
				CharacterStandbySpot s = new CharacterStandbySpot();
				s.location = l;
				spots.Add(s);
			}
		}
		else
		{
			CharacterStandbySpot s = new CharacterStandbySpot();
			s.location = transform;
			spots.Add(s);
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			LockFollowers(other.GetComponent<NavMeshAgent>());
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			ReleaseFollowers(other.GetComponent<NavMeshAgent>());
		}
	}
	
	public void LockFollowers(NavMeshAgent player)
	{
		foreach (CharacterFollower f in FindObjectsOfType(typeof(CharacterFollower)) as CharacterFollower[])
		{
			if (f.target == player)
			{
				TakeSpot(f);
			}
		}
	}
	
	public void ReleaseFollowers(NavMeshAgent player)
	{
		foreach (CharacterFollower f in FindObjectsOfType(typeof(CharacterFollower)) as CharacterFollower[])
		{
			if (f.target == player)
			{
				ReturnSpot(f);
			}
		}
	}
	
	public void TakeSpot(CharacterFollower follower)
	{
		foreach (CharacterStandbySpot s in spots)
		{
			if (s.available)
			{
				s.follower = follower;
				s.follower.targetOverride = s.location;
				return;
			}
		}
		
		CharacterStandbySpot ss = NewSpot();
		ss.follower = follower;
		ss.follower.targetOverride = ss.location;
	}
	
	public void ReturnSpot(CharacterFollower follower)
	{
		foreach (CharacterStandbySpot s in spots)
		{
			if (s.follower == follower)
			{
				s.follower.targetOverride = null;
				s.follower = null;
				return;
			}
		}
	}
	
	public CharacterStandbySpot NewSpot()
	{
		// Advances the cursor each call. New spots go on the end of the list, so once configured
		// spots are used up, generated ones become parents in turn and rows extend backward.
		CharacterStandbySpot parent = spots[spotCursor++];
		
		CharacterStandbySpot result = new CharacterStandbySpot();
		
		GameObject g = new GameObject(parent.location.gameObject.name + "_" + parent.nextOffset);
		g.transform.position = parent.location.position;
		g.transform.rotation = parent.location.rotation;
		g.transform.position -= g.transform.forward; // move it backward a bit
		
		result.location = g.transform;
		// Numbers the children of each parent 0, 1, 2 and so on, also used in the new object's
		// name.
		result.offset = parent.nextOffset++;
		
		spots.Add(result);
		
		return result;
	}
}
