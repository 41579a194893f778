/*
 * Steers a NavMesh agent to trail another agent using a three-state machine. Idling waits until
 * the target is farther than maxRange away. Following heads for a point minRange short of the
 * target, and stops once the follower has stood still for over a second. Avoiding steps sideways
 * when a moving target comes within minRange and is heading at the follower. Setting
 * targetOverride replaces all of this with a direct destination.
 */
using UnityEngine;

public class CharacterFollower : MonoBehaviour {
	public float minRange = 1;
	public float maxRange = 3;
	public float avoidanceAngle = 20;
	
	public NavMeshAgent target;
	
	[HideInInspector]
	public CharacterFollowerState state;
	
	[HideInInspector]
	public Transform targetOverride;
	
	protected NavMeshAgent agent;
	
	protected float targetIdleTime;
	protected float followerIdleTime;
	
	public void Start() {
		agent = GetComponent<NavMeshAgent>();
		state = CharacterFollowerState.Idling;
	}
	
	public void Update() {
		if (agent.enabled && target) {
			if (targetOverride) {
				agent.SetDestination(targetOverride.position);
			} else {
				// Desired speeds at or below 0.01 count as standing still, and they reset or grow
				// the idle timers below.
				bool targetMoving = target.desiredVelocity.magnitude > 0.01f;
				bool agentMoving = agent.desiredVelocity.magnitude > 0.01f;
				
				// update idle counters
				if (targetMoving) {
					targetIdleTime = 0;
				} else {
					targetIdleTime += Time.deltaTime;
				}
				
				if (agentMoving) {
					followerIdleTime = 0;
				} else {
					followerIdleTime += Time.deltaTime;
				}
				
				float distance = Vector3.Distance(target.transform.position, transform.position);
				// The unit direction from the follower toward the target.
				Vector3 directionToTarget = (target.transform.position - transform.position).normalized;
				
				// The angle is 0 when the target's desired heading points straight at the
				// follower. For example, a target walking directly toward it gives 0, and one
				// walking directly away gives 180.
				float angleToTarget = Vector3.Angle(-directionToTarget, target.desiredVelocity.normalized);
				
				Vector3 followPosition, idlePosition;
				followPosition = idlePosition = target.transform.position - directionToTarget * minRange;
				
				Vector3 targetVelocityDirection = (target.destination - target.transform.position).normalized;
				
				if (targetMoving) {
					// step aside when the target is heading towards this follower
					if (distance < minRange && angleToTarget < avoidanceAngle) {
						Vector3 perpendicularTargetVelocity = Quaternion.AngleAxis(90, Vector3.up) * targetVelocityDirection;
						
						Vector3 projectedPosition = (Vector3.Project(-directionToTarget, targetVelocityDirection)) + target.transform.position;
						
						// Picks the side of the target's path the follower already stands on, so
						// it sidesteps away rather than crossing the path.
						float side = Vector3.Dot(perpendicularTargetVelocity, -directionToTarget) < 0 ? -1 : 1;
						idlePosition = projectedPosition + perpendicularTargetVelocity * side * minRange;
						
						state = CharacterFollowerState.Avoiding;
					}
				}
				
				switch (state) {
				case CharacterFollowerState.Idling:
					if (distance > maxRange) {
						agent.SetDestination(followPosition);
						followerIdleTime = 0;
						state = CharacterFollowerState.Following;
					}
					break;
				
				case CharacterFollowerState.Following:
					// Following ends once the agent has had no desired velocity for more than a
					// second.
					if (followerIdleTime > 1f) {
						agent.Stop();
						state = CharacterFollowerState.Idling;
					} else {
						agent.SetDestination(followPosition);
					}
					break;
				
				case CharacterFollowerState.Avoiding:
					if (angleToTarget > avoidanceAngle) {
						agent.Stop();
						state = CharacterFollowerState.Idling;
					} else {
						agent.SetDestination(idlePosition);
					}
					break;
				}
			}
		}
	}
}
