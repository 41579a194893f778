/*
 * When the action is ready, sends OnTurnAction to this object's components (no receiver required)
 * and releases the action.
 */
using UnityEngine;

public class UnderworldTurnaroundAction : ActorAction {
	
	public override void OnActionReady()
	{
		SendMessage("OnTurnAction", SendMessageOptions.DontRequireReceiver);
		Release();
	}
}
