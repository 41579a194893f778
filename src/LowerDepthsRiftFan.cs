/*
 * Spins the object about its local Y axis at speed times a random whole-number rate from 30 to 59
 * degrees per second, starting from a random offset of 0 to 29 degrees.
 */
using UnityEngine;

public class LowerDepthsRiftFan : MonoBehaviour {
	public float speed;

	protected Vector3 initialEulers;
	protected float timeScale;
	protected float initialOffset;

	public void Start() {
		initialEulers = transform.localEulerAngles;
		initialOffset = Random.Range(0, 30);
		timeScale = Random.Range(30, 60);
	}

	public void Update() {
		transform.localEulerAngles = initialEulers + new Vector3(0, initialOffset + Time.time * timeScale * speed, 0);
	}
}
