/*
 * Drops the marker on this object at lock, releasing as soon as ready.
 */
using UnityEngine;

public class TravelAction : ActorAction
{
	public override void OnActionStart()
	{
		Marker.main.Drop( transform.position, true, true );
	}
  
  public override void OnActionReady()
  {
    Release();
  }
}
