/*
 * Animates a motorcycle close-up. It holds the Motorcycle component's blurAmount at 1, spins the
 * three wheel-blur objects at a rate varied by noise, drifts the model slowly along local z, and
 * turns a glare object toward the camera. The glare fades by how far the camera's horizontal view
 * turns from world +z.
 */
using UnityEngine;

public class BreakdownBikeCloseup : MonoBehaviour 
{
	public Transform blurFrontWheel;
	public Transform blurBackWheel;
	public Transform blurSidecarWheel;
	
	public float spokeBlurSpeed;
	
	public Transform glare;
	public Transform currentCamera;
	public Transform root;
	
	protected Noise1 noise;
	
	protected float spokeTime;
	
	protected Motorcycle mc;
	
	public void Start()
	{
		noise = new Noise1(64);
		mc = GetComponent<Motorcycle>();
	}
	
	public void LateUpdate()
	{
		mc.blurAmount = 1.0f;
		
		// update spoke blur
		spokeTime += Time.deltaTime * spokeBlurSpeed * Mathf.Lerp(0.25f, 2.0f, noise.Cosine(Time.time * 0.005f));
		
		// Mathf.Lerp clamps its factor, so spokeTime always grows at 0.25 to 2 times
		// spokeBlurSpeed degrees per second.
		Vector3 spokeOffset = new Vector3(0.0f, -spokeTime, 0.0f);
		
		blurFrontWheel.localEulerAngles = spokeOffset;
		blurBackWheel.localEulerAngles = spokeOffset;
		blurSidecarWheel.localEulerAngles = spokeOffset;
		
		// update position
		Vector3 localPosition = transform.localPosition;
		localPosition.z = noise.Cubic(Time.time * 0.005f) * 2.0f - 1.0f;
		transform.localPosition = localPosition;
		
		// update glare
		Vector3 dir = currentCamera.position;
		dir.y = root.position.y; // prevent rotation changes when looking up/down
		glare.position = root.position;
		glare.LookAt(dir);
		
		// update glare intensity
		Vector3 currentForward = currentCamera.forward;
		// Flattening the view to horizontal before normalizing leaves only yaw. Looking straight
		// up or down gives a zero vector, so d becomes 0.5.
		currentForward.y = 0.0f;
		currentForward.Normalize();
		
		Vector3 targetVec = Vector3.forward; // positive z-axis is the center point
		
		// d is 1 when the camera looks along +z, 0.5 when it looks sideways, and 0 when it looks
		// back along -z.
		float d = Vector3.Dot(currentForward, targetVec) * 0.5f + 0.5f;
		
		glare.renderer.material.SetFloat("_Albedo", Lerp.Linear(1.0f, 0.0f, d, 0.0f, 0.1f));
	}
}
