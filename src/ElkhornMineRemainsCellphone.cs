/*
 * Drives a reveal effect from how far the view toward the glow turns away from shannon's facing.
 * Past a threshold, a slow ramp feeds a damped 0-to-1 value. That value moves the camera between
 * the two distances, adds shake, shrinks the glow, fades the lines and raises the shared wave
 * amplitude and speed.
 */
using UnityEngine;

public class ElkhornMineRemainsCellphone : MonoBehaviour {

	public Transform glow;
	public Transform lines;

	public Transform shannon;

	public float minDistance;
	public float maxDistance;

	public CameraControl cameraControl;

	public float hiddenTime {
		get {
			return timeDamped;
		}
	}

	protected float time;
	protected float timeTarget;

	protected float timeDamped;
	protected float timeVelocity;

	protected float linesAlbedo;



	public void Start () {
		time = 0;
		timeDamped = 0;
		timeTarget = 0;

		linesAlbedo = lines.renderer.material.GetFloat( "_Albedo" );
	}

	public void Update () {

		Vector3 toPhone = ( glow.position - Camera.main.transform.position ).normalized;

		glow.forward = toPhone;

		// The angle is scaled to 0..1 over 180 degrees and then squared. For example, 135 degrees
		// gives 0.75 squared, which is 0.5625, so passing 0.8 needs about 161 degrees.
		float angle = Vector3.Angle( shannon.forward, toPhone ) /180f;
		angle *= angle;

		glow.renderer.material.SetFloat( "_Albedo", Mathf.Clamp01( angle ) );

		if ( angle > 0.8 ) {
			timeTarget = 1;
		} else {
			// Falling below the threshold resets the ramp at once; only the damped value eases
			// back down.
			time = 0;
			timeTarget = 0;
		}

		time = Mathf.MoveTowards( time, timeTarget, Time.deltaTime * 0.1f * 0.2f );
		timeDamped = Mathf.SmoothDamp( timeDamped, time, ref timeVelocity, 0.1f );

		Vector3 cameraLocalPosition = cameraControl.transform.localPosition;
		cameraLocalPosition.z = Mathf.Lerp( maxDistance, minDistance, timeDamped );
		cameraLocalPosition.z += Mathf.Sin( Time.time * 50f ) * 0.2f *
			Mathf.Lerp( 0.25f, 1f, Mathf.Sin( Time.time*2f ) * 0.5f + 0.5f ) *
			timeDamped;
		cameraControl.transform.localPosition = cameraLocalPosition;

		glow.localScale = Vector3.one * Mathf.Lerp(1, 0.5f, timeDamped );

		lines.renderer.material.SetFloat( "_Albedo", linesAlbedo * (1-timeDamped) );

		ElkhornMineRemainsWaves.globalAmp = timeDamped * 2f;
		ElkhornMineRemainsWaves.globalSpeed = timeDamped * 0.001f;
	}
}
