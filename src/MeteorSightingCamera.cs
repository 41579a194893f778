/*
 * Plays the camera clip at one fiftieth speed when begin-meteor-event fires, and relays its own
 * OnEnterMeteor call as enter-meteor.
 */
using UnityEngine;

public class MeteorSightingCamera : MonoBehaviour {
	public void Start () {
		animation["MeteorSightingCamera"].speed = 0.02f;
		EventManager.AddEventListener("begin-meteor-event", OnBeginMeteorEvent);
	}
	
	public void OnEnterMeteor () {
		EventManager.TriggerEvent("enter-meteor");
	}
	
	public void OnBeginMeteorEvent () {
		animation.Play("MeteorSightingCamera");
	}
}
