/*
 * Follows the target on the horizontal plane at the camera's starting height. It adds a yaw swing
 * that grows with the agent's speed, towards the side the agent is moving in camera space.
 * SetPosition jumps straight there without smoothing.
 */
using UnityEngine;

public class OverworldRoadmapCameraControl : MonoBehaviour
{
    public Transform target;
	public float smoothTime = 3.0f;
	public NavMeshAgent agent;
	public float tilt = 10.0f;
	
	public static OverworldRoadmapCameraControl main;
	
	protected float rotation;
	protected float rotationVelocity;
	protected Vector3 originalRotation;
	
	private float originalHeight;
	private Vector3 velocity;
	
	private void Awake()
	{
		main = this;
		originalHeight = transform.position.y;
		originalRotation = transform.localEulerAngles;
	}
	
	void LateUpdate()
	{
		Vector3 pos = target.position;
		pos.y = originalHeight;
		transform.position = Vector3.SmoothDamp(transform.position, pos, ref velocity, smoothTime);
		
		Vector3 localDir = Camera.main.transform.InverseTransformDirection(agent.velocity);
		float lateral = (localDir.x < 0 ? -1 : 1);

		// With tilt 10 and a speed of 2 towards the right, the yaw offset eases towards 20
		// degrees.
		rotation = Mathf.SmoothDamp(rotation, lateral * tilt * agent.velocity.magnitude, ref rotationVelocity, 3);
		
		Vector3 rot = originalRotation;
		rot.y += rotation;
		
		transform.localEulerAngles = rot;
	}
	
	public void SetPosition(Vector3 targetPosition)
	{
		Vector3 pos = targetPosition;
		pos.y = originalHeight;
		transform.position = pos;
	}
}
