/*
 * Sends the marker to destination when ready; a positive unlockTimeout unlocks the marker and
 * delays Release by that timeout, otherwise Release happens at once.
 */
using UnityEngine;

public class SetDestinationAction : ActorAction
{
  public Transform destination;
  public float unlockTimeout;
  
  public override void OnActionReady()
  {
    if (Marker.main != null)
      Marker.main.Drop (destination.position, true, true);

    if (this.unlockTimeout > 0)
    {
      if (Marker.main != null)
        Marker.main.Unlock (false);
      StartCoroutine (TimeUtils.Delay (Release, this.unlockTimeout));
    }
    else
      Release();
  }
}
