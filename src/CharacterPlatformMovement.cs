/*
 * Blends the legacy Idle, Walk and Run animations from the NavMeshAgent's smoothed speed and sets
 * the agent's speed from distance left and a mobility cap. When autoRotate is on and the character
 * is slowing, it takes over rotation and turns the character to a diagonal relative to a reference
 * transform or the main camera. AutoRotateDirection applies the same diagonal rule to a given
 * direction for callers choosing a final facing. idleFactor and mobility are written from outside
 * to scale idle weight and top speed.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class CharacterPlatformMovement : MonoBehaviour
{
	// user configurable
	public bool autoRotate = true;
	public Transform autoRotateTransform;
	public float autoRotateThreshold = 1.0f;
	public float minSpeed = 1.5f;
	public float maxSpeed = 5.0f;
	public float runThreshold = 2.0f;
	public float idleAnimationSpeed = 1.0f;
	public float walkAnimationSpeed = 1.0f;
	public float runAnimationSpeed = 1.0f;
	public float initialTimeOffset = 0.0f;
	
	// general
	[HideInInspector] public float dampedSpeed;
	[HideInInspector] public NavMeshAgent agent;
	[HideInInspector] public AnimationState idleState;
	[HideInInspector] public AnimationState walkState;
	[HideInInspector] public AnimationState runState;
	
	// clamps total speed below this factor - for readying for battle, etc.
	public float mobility = 1.0f;
	
	// specifically used when stopping, rotating with a conversation target, etc.
	// so that the communicative rotation looks more natural
	[HideInInspector] public float idleFactor = 1.0f;
	
	// specific
	protected float rotationTime;
	protected Quaternion startRotation, endRotation;
	
	protected float dampedSpeedVelocity = 0.0f; // persistent velocity for the speed smoothdamp
	
	// initialization
	public virtual void Start()
	{
		agent = GetComponent<NavMeshAgent>();
	}
	
	/// <summary>
	/// States are picked by name suffix; if several share a suffix, the last one found wins. Idle
	/// sits on layer 10, above walk and run on layer 0, and SyncLayer keeps walk and run in step.
	/// </summary>
	public virtual void SetupAnimations()
	{
		// assume animation variants based on postfix
		foreach (AnimationState p in animation)
		{
			if (p.name.EndsWith("Idle"))
			{
				idleState = p;
			}
			
			if (p.name.EndsWith("Walk"))
			{
				walkState = p;
			}
			
			if (p.name.EndsWith("Run"))
			{
				runState = p;
			}
		}
		
		// bring them all in the records
		idleState.enabled = true;
		idleState.layer = 10;
		idleState.weight = 1.0f;
		
		walkState.enabled = true;
		walkState.layer = 0;
		walkState.weight = 1.0f;
		
		runState.enabled = true;
		runState.layer = 0;
		runState.weight = 0.0f;
		
		idleState.speed = idleAnimationSpeed;
		animation.SyncLayer(0);
		
		// initial time offsets
		walkState.normalizedTime = initialTimeOffset;
		runState.normalizedTime = initialTimeOffset;
	}
	
	public virtual void OnEnable()
	{
		SetupAnimations();
	}
	
	public virtual void Update()
	{
		// calculate current speed 
		float instSpeed = agent.enabled ? agent.desiredVelocity.magnitude : 0.0f;
		// Smoothed over 0.2 s, so the animation weights below ease rather than jump.
		dampedSpeed = Mathf.SmoothDamp(dampedSpeed, instSpeed, ref dampedSpeedVelocity, 0.2f);
		
		if (agent.enabled && !agent.isOnOffMeshLink)
		{			
			// mobility clamp
			float speedClamp = Mathf.Lerp(minSpeed, maxSpeed, mobility);
			
			// normalize within speed range
			float speed = dampedSpeed;
			// Example with defaults: speed 3.25 gives (3.25 - 1.5) / 3.5 = 0.5, so walk and run
			// each weigh 0.5.
			float dampedNorm = Mathf.Clamp01((speed - minSpeed) / (maxSpeed - minSpeed));
		
			// stride ("walk" length) balancing
			float targetSpeed = agent.remainingDistance > runThreshold ? maxSpeed : minSpeed;
			// Targets maxSpeed while more than runThreshold remains and minSpeed otherwise,
			// changing by 5 units per second, then capped.
			agent.speed = Mathf.MoveTowards(agent.speed, targetSpeed, Time.deltaTime * 5.0f); // accelerate / decelerate
			if (agent.speed > speedClamp)
				agent.speed = speedClamp;
			
			// Example: speed 0.75 with minSpeed 1.5 gives idle weight 0.5, scaled by idleFactor.
			idleState.weight = (1.0f - Mathf.Clamp01(speed / minSpeed)) * idleFactor;
			runState.weight = dampedNorm;
			walkState.weight = 1.0f - dampedNorm;
			
			float newSpeed = Mathf.Lerp(walkAnimationSpeed, runAnimationSpeed, dampedNorm);
			runState.speed = newSpeed;
			walkState.speed = newSpeed;
		}
		else
		{
			idleState.weight = 1.0f;
		}
	}
	
	public virtual void LateUpdate()
	{
		// modulate idle rotation
		if (agent.enabled && autoRotate && !agent.isOnOffMeshLink)
		{
			UpdateIdleRotation();
		}
		else
		{
			agent.updateRotation = true;
		}
	}
	
	public virtual void UpdateIdleRotation()
	{
		float speed = dampedSpeed;
		// Acts only while slow but still moving. A new turn starts only while the agent owns
		// rotation, so a started turn runs until speed leaves this range.
		if (speed < autoRotateThreshold && speed > 0.01f)
		{
			if (agent.updateRotation)
			{
				Transform t = autoRotateTransform != null
					? autoRotateTransform
					: Camera.main.transform;
				
				Vector3 forward = transform.forward;
				Vector3 backward = -t.forward;
				
				forward.y = 0;
				backward.y = 0;
				
				forward.Normalize();
				backward.Normalize();
				
				float angle = Vector3.Angle(forward, backward);
				
				// Side-on facings, 45 to 135 degrees from the reference's backward on the ground
				// plane, snap to the nearest diagonal of the reference's axes.
				if (angle > 45 && angle < 135)
				{
					Vector3 direction = t.InverseTransformDirection(transform.forward);
					
					direction.x = direction.x < 0 ? -1 : 1;
					direction.z = direction.z < 0 ? -1 : 1;
					direction.Normalize();
					
					direction = t.TransformDirection(direction);
					direction.y = 0;
					
					rotationTime = 0;
					startRotation = transform.rotation;
					endRotation = Quaternion.LookRotation(direction);
					
					agent.updateRotation = false;
				}
			}
		}
		else
		{
			agent.updateRotation = true;
		}
		
		if (!agent.updateRotation)
		{
			// The turn completes in 0.25 s, at a rate of 4 per second.
			rotationTime = Mathf.MoveTowards(rotationTime, 1, Time.deltaTime * 4);
			transform.rotation = Quaternion.Slerp(startRotation, endRotation, rotationTime);
		}
	}
	
	/// <summary>
	/// Returns d flattened and normalized. If autoRotate is on and d is side-on to the reference, d
	/// becomes a diagonal. Example: along the reference's right axis it becomes right-plus-forward,
	/// since a zero z counts as positive.
	/// </summary>
	public virtual Vector3 AutoRotateDirection(Vector3 d)
	{
		d.y = 0;
		d.Normalize();
		
		if (!autoRotate)
			return d;
		
		Transform t = autoRotateTransform != null
			? autoRotateTransform
			: Camera.main.transform;
		
		Vector3 backward = -t.forward;
		backward.y = 0;
		backward.Normalize();
		
		float angle = Vector3.Angle(d, backward);
		if (angle > 45 && angle < 135)
		{
			d = t.InverseTransformDirection(d);
			
			d.x = d.x < 0 ? -1 : 1;
			d.z = d.z < 0 ? -1 : 1;
			d.Normalize();
			
			d = t.TransformDirection(d);
			d.y = 0;
		}
		
		return d;
	}
}
