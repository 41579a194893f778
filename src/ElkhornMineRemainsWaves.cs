/*
 * Measures how far the origin moves each frame, smooths that speed and feeds the accumulated time,
 * amplitude and origin position to this renderer's shader. The cellphone script's static globals
 * add to both time and amplitude, and other scripts read time and totalAmplitude.
 */
using UnityEngine;

public class ElkhornMineRemainsWaves : MonoBehaviour {

	public Transform origin;

	public static float globalAmp = 0;
	public static float globalSpeed = 0;

	[HideInInspector]
	public float time;
	[HideInInspector]
	public float totalAmplitude;

	protected float speed;
	protected float speedVelocity;

	protected Vector3 lastPosition;

	public void Start () {
		// Seeded so the first frame measures no motion.
		lastPosition = origin.position;
	}

	public void Update () {
		Vector3 p = origin.position;
		Vector3 delta = origin.position - lastPosition;

		speed = Mathf.SmoothDamp( speed, delta.magnitude, ref speedVelocity, 0.5f );

		time += speed * 0.2f + globalSpeed;

		float speedAmp;
		if ( Time.deltaTime > 0 ) {
			// Speed is a distance per frame, so dividing by deltaTime gives units per second; the
			// check avoids dividing by a zero frame time.
			speedAmp = Mathf.Clamp01( speed / Time.deltaTime );
		}
		else {
			speedAmp = 0;
		}

		totalAmplitude = speedAmp * 0.25f + globalAmp;

		renderer.material.SetVector( "_Origin", new Vector4(p.x,p.y,p.z,1f ) );
		renderer.material.SetFloat( "_Timescale", time );
		renderer.material.SetFloat( "_Amp", totalAmplitude );

		lastPosition = origin.position;
	}
}
