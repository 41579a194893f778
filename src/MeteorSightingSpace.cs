/*
 * Turns the object about local x at 0.1 degrees per second of game time.
 */
using UnityEngine;

public class MeteorSightingSpace : MonoBehaviour {
	protected Vector3 initialEulers;
	
	public void Start () {
		initialEulers = transform.localEulerAngles;
	}
	
	public void Update () {
		transform.localEulerAngles = initialEulers + new Vector3(Time.time * 0.1f, 0, 0);
	}
}
