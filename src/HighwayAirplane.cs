/*
 * Rolls an airplane forward along z while two characters push it, and shakes a parked truck.
 * Update advances a private clock whose speed surges and eases. That clock then drives the root's
 * z position, the wheel spin, the noise-driven wobble and turn of the pivot, and the pushers'
 * animation speed, so all of them stay in step. Start also records the visit in the game state.
 */
using UnityEngine;

public class HighwayAirplane : MonoBehaviour
{
	public Transform root;
	public Transform pivot;
	public Transform wheels;
	public Transform man1;
	public Transform man2;
	public Transform truckBody;
	public Transform truckGlow;
	public Transform truckLines;

	public float modulationFactor = 1;
	public float wheelRotationFactor = 100;
	public float startZ = -20;

	[HideInInspector]
	public float time;

	protected AnimationState man1Anim;
	protected AnimationState man2Anim;

	protected Noise1 wobble;
	protected Noise1 turn;

	protected Noise1 engine;

	public void Start()
	{
		man1Anim = man1.animation["HighwayAirplaneMan1Pushing"];
		man2Anim = man2.animation["HighwayAirplaneMan2Pushing"];
		// A third of a cycle apart, so the two pushing animations don't move in unison.
		man2Anim.normalizedTime = 0.333f;

		man1Anim.normalizedSpeed = 1;
		man2Anim.normalizedSpeed = 1;

		wobble = new Noise1(32);
		turn = new Noise1(32);

		engine = new Noise1(2);
		engine.samples[0] = 0;
		engine.samples[1] = 1;

		// Written when the scene starts, so the visit is recorded even if the player leaves at
		// once.
		GameStateManager.main.SetGameVar("overworld-visited-airplane", "true", true); 
	}

	public void Update()
	{
		// Cosine with a two-second period gives d in 0..1, so speedFactor swings between 0.25 and
		// 0.5 and the push surges and eases.
		float d = Mathf.Cos((Time.time + 0.5f) * Mathf.PI) * 0.5f + 0.5f;
		float speedFactor = Mathf.Lerp(0.25f, 0.5f, d);
		// The clock runs at a quarter to half of real time; the wheels, the root position and the
		// noise lookups all read it, not Time.time.
		time += Time.deltaTime * speedFactor;

		wheels.localEulerAngles = new Vector3(time * wheelRotationFactor, 0, 0);
		// With startZ at -20, the root reaches z 0 after 20 units of the clock.
		root.transform.localPosition = new Vector3(0, 0, startZ + time);
		// Noise samples of 0 and 1 map to -0.2 and +0.2 degrees of yaw, and to -2 and +2 degrees
		// of roll; the turn noise is read ten times slower than the wobble.
		pivot.transform.localEulerAngles = new Vector3(0, (wobble.Cubic(time * 0.5f) * 2 - 1 ) * 0.2f, (turn.Cubic(time * 0.05f) * 2 - 1 ) * 2);
		man1Anim.normalizedSpeed = man2Anim.normalizedSpeed = speedFactor * modulationFactor;

		// truck engine
		float shakeZ = (engine.Linear(Time.time * 8) * 2 - 1) * 0.015f;
		// The same offset goes to the body, glow and lines so the three truck parts shake
		// together.
		truckBody.localPosition = new Vector3(0, 0, shakeZ);
		truckGlow.localPosition = new Vector3(0, 0, shakeZ);
		truckLines.localPosition = new Vector3(0, 0, shakeZ);
	}
}
