/*
 * Drives a character's scripted moves, head looks, following and mobility by steering the
 * NavMeshAgent, CharacterPlatformMovement, CharacterPointOfInterest and CharacterFollower on the
 * same object, all fetched in Awake. MoveTo starts a move that Update advances one phase per
 * frame: approach a point short of the target, path to the exact point, slide the last bit by
 * hand, then turn to the target facing. When the turn ends, or a stalled move is teleported by
 * ApplyMoveToWorkaround, Dispatch runs the move's callback. Each MoveTo, LookAt, Follow and
 * SetMobility call has a Clear counterpart that undoes it.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
	// configurable
	public Transform focus;
	public float minDistance = 0.5f;
	public float minAngle = 5.0f;
	public float leeway = 0.5f;
	public float linearSpeed = 1.0f;
	public float angularSpeed = 5.0f;
	/// <summary>
	/// Static, so one stall timeout is shared by every CharacterManager.
	/// </summary>
	public static float moveToTimeout = 5.0f;
	
	// internal
	[HideInInspector] public NavMeshAgent agent;
	[HideInInspector] public CharacterPlatformMovement platform;
	[HideInInspector] public CharacterPointOfInterest poi;
	[HideInInspector] public CharacterFollower follower;
	[HideInInspector] public Transform target;
	[HideInInspector] public Vector3 targetPosition;
	[HideInInspector] public Vector3 targetForward;
	[HideInInspector] public System.Action targetAction;
	
	// specific
	protected Quaternion startRotation, endRotation;
	protected float rotationDuration, rotationTime;
	
	/// <summary>
	/// Values held while a call overrides them on the platform or point-of-interest component, put
	/// back by the matching Clear call or when the move ends.
	/// </summary>
	protected float platformMobility;
	protected bool platformAutoRotate;
	
	protected bool poiManual;
	protected bool poiManualSaved;
	protected bool platformMobilitySaved;
	
	/// <summary>
	/// Stall tracking for ApplyMoveToWorkaround: last frame's remaining path distance and seconds
	/// without change.
	/// </summary>
	protected float lastRemainingDistance;
	protected float timeSpentNotMoving;
	
	/// <summary>
	/// Update moves through the four phase flags in order leeway, destination, final position,
	/// final rotation; isMoving stays true from MoveTo until the move finishes, times out or is
	/// cleared.
	/// </summary>
	[HideInInspector] public bool isMoving = false;
	[HideInInspector] public bool movingToDestinationLeeway = false;
	[HideInInspector] public bool movingToDestination = false;
	[HideInInspector] public bool applyingFinalPosition = false;
	[HideInInspector] public bool applyingFinalRotation = false;
	
	public void Awake()
	{
		agent = GetComponent<NavMeshAgent>();
		platform = GetComponent<CharacterPlatformMovement>();
		poi = GetComponent<CharacterPointOfInterest>();
		follower = GetComponent<CharacterFollower>();
	}
	
	/// <summary>
	/// Counts seconds in which the remaining distance changed by less than 0.001; past
	/// moveToTimeout it drops every phase and teleports to the target pose. The agent is disabled
	/// around the writes so it does not hold the old position. Any change resets the count.
	/// </summary>
	protected void ApplyMoveToWorkaround()
	{
		float diff = Mathf.Abs(agent.remainingDistance - lastRemainingDistance);
		if (diff < 0.001f)
		{
			timeSpentNotMoving += Time.deltaTime;
			
			if (timeSpentNotMoving > moveToTimeout)
			{
				movingToDestinationLeeway = false;
				movingToDestination = false;
				applyingFinalPosition = false;
				applyingFinalRotation = false;
				
				agent.enabled = false;
				transform.position = targetPosition;
				transform.forward = targetForward;
				agent.enabled = true;
				
				platform.idleFactor = 1.0f;
				platform.autoRotate = platformAutoRotate;
				
				isMoving = false;
				Dispatch();
			}
		}
		else
		{
			timeSpentNotMoving = 0;
		}
		
		lastRemainingDistance = agent.remainingDistance;
	}
	
	protected void Dispatch()
	{
		// Cleared before the call, so an action that queues a new move keeps that move's action.
		System.Action action = targetAction;
		targetAction = null;
		if (action != null)
		{
			action();
		}
	}
	
	public void Update()
	{
		// First phase ends within minDistance of the offset point; the target is reprojected now
		// that the character is close, so within leeway it can snap to the navmesh.
		if (movingToDestinationLeeway && agent.remainingDistance < minDistance)
		{
			movingToDestinationLeeway = false;
			
			targetPosition = PointToNavMesh(targetPosition);
			agent.SetDestination(targetPosition);
			
			movingToDestination = true;
		}
		else if (movingToDestination && agent.remainingDistance < minDistance)
		{
			movingToDestination = false;
			// The agent is stopped so the manual slide below alone controls position.
			agent.Stop();
			
			applyingFinalPosition = true;
		}
		else if (applyingFinalPosition)
		{
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * linearSpeed);
			
			float distance = Vector3.Distance(transform.position, targetPosition);
			if (distance < 0.001f)
			{
				applyingFinalPosition = false;
				applyingFinalRotation = true;
				
				startRotation = Quaternion.LookRotation(transform.forward);
				endRotation = Quaternion.LookRotation(targetForward);
				
				// One second per 180 degrees: a 90 degree turn takes 0.5 s. A zero angle makes the
				// step below infinite, so the turn ends in one frame.
				rotationDuration = Vector3.Angle(transform.forward, targetForward) / 180.0f;
				rotationTime = 0.0f;
			}
		}
		else if (applyingFinalRotation)
		{
			rotationTime = Mathf.MoveTowards(rotationTime, 1.0f, Time.deltaTime / rotationDuration);
			transform.forward = Quaternion.Lerp(startRotation, endRotation, Lerp.EaseInOut(0, 1, rotationTime, 0, 1)) * Vector3.forward;
			
			// Works out to 1 - 0.75 sin(pi t): 1 at the start, 0.25 halfway, 1 at the end, so idle
			// blends down mid-turn.
			platform.idleFactor = Mathf.Cos(rotationTime * Mathf.PI + 0.5f * Mathf.PI) * 0.75f + 1.0f;
			
			// The exact compare holds because Mathf.MoveTowards returns the target itself once it
			// is reached.
			if (rotationTime == 1.0f)
			{
				applyingFinalRotation = false;
				
				platform.idleFactor = 1.0f;
				platform.autoRotate = platformAutoRotate;
				
				agent.SetDestination(transform.position);
				isMoving = false;
				Dispatch();
			}
		}
		
		// Runs each frame of a move, whichever phase ran above.
		if (isMoving)
		{
			ApplyMoveToWorkaround();
		}
	}
	
	/// <summary>
	/// Points farther than leeway from the character come back unchanged. Nearer ones are traced
	/// from the agent: a blocked trace keeps p, a clear one uses the navmesh hit position.
	/// </summary>
	public Vector3 PointToNavMesh(Vector3 p)
	{
		NavMeshHit hit;
		Vector3 result;
		
		Vector3 lastPosition = transform.position;
		
		// The agent is enabled for the trace if needed, then its state and the transform position
		// are put back, in case enabling moved the transform.
		bool navMeshState = agent.enabled;
		if (!navMeshState)
			agent.enabled = true;
		
		// don't use the mesh if the point lies beyond the leeway
		float distance = Vector3.Distance(transform.position, p);
		if (distance > leeway)
		{
			result = p;
		}
		else if (agent.Raycast(p, out hit))
		{
			result = p;
		}
		else
		{
			result = hit.position;
		}
		
		agent.enabled = navMeshState;
		if (!navMeshState)
			transform.position = lastPosition;
		
		return result;
	}
	
	public void MoveTo(Transform t, System.Action a = null)
	{
		target = t;
		targetAction = a;
		
		targetPosition = PointToNavMesh(t.position);
		targetForward = platform.AutoRotateDirection(target.forward);
		
		float distance = Vector3.Distance(transform.position, targetPosition);
		float angle = Vector3.Angle(transform.forward, targetForward);
		
		// Example: 0.3 units away and 3 degrees off, with defaults 0.5 and 5, no move happens and
		// the callback runs at once.
		if (distance > minDistance || angle > minAngle)
		{
			movingToDestinationLeeway = true;
			
			Vector3 direction = (targetPosition - transform.position).normalized;
			// Aims short of the target, back along the approach and the final facing. With leeway
			// 0.5 and both unit vectors aligned, that is 1.0 unit short.
			agent.SetDestination(targetPosition - (targetForward + direction) * leeway);
			
			// autoRotate is saved by the first move only, and restored when the move finishes, times
			// out or is cleared.
			if (!isMoving)
				platformAutoRotate = platform.autoRotate;
			platform.autoRotate = false;
			
			timeSpentNotMoving = 0.0f;
			// Fresh stall baseline for the new path.
			lastRemainingDistance = agent.remainingDistance;
			
			isMoving = true;
		}
		else
		{
			Dispatch();
		}
	}
	
	/// <summary>
	/// Teleports without animation. The trace has no leeway check, and any pending callback is
	/// dropped without running.
	/// </summary>
	public void SnapTo(Transform t)
	{
		NavMeshHit hit;
		
		if (agent.Raycast(t.position, out hit))
		{
			targetPosition = t.position;
		}
		else
		{
			targetPosition = hit.position;
		}
		
		target = t;
		targetAction = null;
		
		targetForward = platform.AutoRotateDirection(target.forward);
		
		agent.enabled = false;
		transform.position = targetPosition;
		transform.forward = targetForward;
		agent.enabled = true;
	}
	
	public void LookAt(Transform t)
	{
		// Saves the previous manual flag once, so ClearLook restores it after several LookAt calls.
		if (!poiManualSaved)
			poiManual = poi.manual;
		poiManualSaved = true;
		poi.manual = true;
		poi.poi = t;
	}
	
	public void Follow(CharacterManager c)
	{
		if (follower != null)
		{
			follower.target = c.agent;
		}
	}
	
	public void SetMobility(float m)
	{
		// Same save-once pattern as LookAt: ClearMobility restores the original value.
		if (!platformMobilitySaved)
			platformMobility = platform.mobility;
		platformMobilitySaved = true;
		platform.mobility = m;
	}
	
	public void ClearMove()
	{
		// autoRotate is put back only when a move was active, since only a move saves it; the
		// pending callback is not run.
		if (isMoving)
		{
			platform.idleFactor = 1.0f;
			platform.autoRotate = platformAutoRotate;
		}
		isMoving = false;
		movingToDestinationLeeway = false;
		movingToDestination = false;
		applyingFinalPosition = false;
		applyingFinalRotation = false;
		agent.Stop();
	}
	
	public void ClearLook()
	{
		poi.poi = null;
		poi.manual = poiManual;
		poiManualSaved = false;
	}
	
	public void ClearFollow()
	{
		if (follower != null)
		{
			follower.target = null;
		}
	}
	
	public void ClearMobility()
	{
		platform.mobility = platformMobility;
		platformMobilitySaved = false;
	}
}
