/*
 * Fires eventName when ready, removes itself from the modal if triggerOnce, then releases at once.
 */
using UnityEngine;

public class EventAction : ActorAction
{
  public string eventName;
  public bool triggerOnce;

  public override void OnActionReady()
  {
    EventManager.TriggerEvent (eventName);
    if (triggerOnce)
      actor.modal.RemoveAction(action);
    Release();
  }
}
