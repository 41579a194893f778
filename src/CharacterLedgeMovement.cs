/*
 * Takes over a NavMesh agent on manual off-mesh links whose object name starts with "Ledge",
 * moving the character by hand to drop down or climb up. Each Update runs one state. Inactive
 * watches for a link. PreDrop or PreJump eases the character onto the start point while blending
 * in the clip. StartDrop then Drop, or Jump then Climb, carry it along the link. Land, or the end
 * of Climb, completes the link and hands position and rotation back to the agent. startPosition
 * always holds the higher end and endPosition the lower one.
 */
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class CharacterLedgeMovement : MonoBehaviour {
	protected enum State {
		Inactive,
		PreDrop,
		PreJump,
		StartDrop,
		Drop,
		Jump,
		Climb,
		Land,
	}
	
	/// <summary>
	/// Shared tolerance for two things: how far the top point is pushed past the edge, and how
	/// close the eased approach must get before the move begins.
	/// </summary>
	private static float epsilon = 0.1f;

	protected NavMeshAgent agent;
	protected State state;

	protected float time;
	protected Vector3 velocity;
	protected Vector3 desiredVelocity;

	protected Vector3 startPosition;
	protected Vector3 endPosition;
	
	protected Quaternion startRotation;
	protected Quaternion endRotation;

	protected float dropVelocity;

	protected AnimationState walkState;
	protected AnimationState runState;

	protected AnimationState dropState;
	protected AnimationState landState;
	
	protected AnimationState jumpState;
	protected AnimationState climbState;

	public virtual void Start() {
		agent = GetComponent<NavMeshAgent>();

		// Animation states are found by name suffix, so all four ledge states must exist or the
		// layer setup below throws.
		foreach (AnimationState state in animation) {
			if (state.name.EndsWith("Walk")) {
				walkState = state;
			}
			if (state.name.EndsWith("Run")) {
				runState = state;
			}
			if (state.name.EndsWith("LedgeDrop")) {
				dropState = state;
			}
			if (state.name.EndsWith("LedgeLand")) {
				landState = state;
			}
			if (state.name.EndsWith("LedgeJump")) {
				jumpState = state;
			}
			if (state.name.EndsWith("LedgeClimb")) {
				climbState = state;
			}
		}

		// Layer 20 ranks the ledge clips above the walk and run clips, so they override those
		// while playing.
		dropState.layer = 20;
		landState.layer = 20;
		jumpState.layer = 20;
		climbState.layer = 20;
	}

	public virtual void Update() {
		switch (state) {
			case State.Inactive: UpdateInactive(); break;
			case State.PreDrop: UpdatePreDrop(); break;
			case State.StartDrop: UpdateStartDrop(); break;
			case State.Drop: UpdateDrop(); break;
			case State.Land: UpdateLand(); break;
			case State.PreJump: UpdatePreJump(); break;
			case State.Jump: UpdateJump(); break;
			case State.Climb: UpdateClimb(); break;
		}
	}

	protected virtual void UpdateInactive() {
		if (agent.isOnOffMeshLink) {
			if (agent.currentOffMeshLinkData.linkType == OffMeshLinkType.LinkTypeManual) {
				if (agent.currentOffMeshLinkData.offMeshLink.name.StartsWith("Ledge")) {
					// Sorting the link ends by height lets one link work in both directions: the
					// higher end is the top whichever end the agent entered from.
					if (agent.currentOffMeshLinkData.startPos.y > agent.currentOffMeshLinkData.endPos.y) {
						startPosition = agent.currentOffMeshLinkData.startPos;
						endPosition = agent.currentOffMeshLinkData.endPos;
					} else {
						startPosition = agent.currentOffMeshLinkData.endPos;
						endPosition = agent.currentOffMeshLinkData.startPos;
					}
					
					Vector3 target = endPosition - startPosition;
					target.y = 0;
					target.Normalize();
					
					startRotation = transform.rotation;
					
					// offset the position a bit so the agent doesn't drop off at an awkward time
					startPosition += target * epsilon;
					
					// determine which direction would be the shortest to travel in
					float heightToStart = Mathf.Abs(transform.position.y - startPosition.y);
					// The end the character is nearer to in height decides the move: near the top
					// it drops, near the bottom it jumps up. For example, standing at y 5 with
					// ends at 5 and 1 gives heights 0 and 4, which chooses the drop.
					float heightToEnd = Mathf.Abs(transform.position.y - endPosition.y);
					
					// The agent keeps its path but stops moving the transform, leaving the state
					// machine to place the character until the link completes.
					agent.updatePosition = false;
					agent.updateRotation = false;
					
					if (heightToStart < heightToEnd) {
						dropState.enabled = true;
						dropState.layer = 20;
						dropState.speed = 0f;
						dropState.weight = 0f;
						
						endRotation = Quaternion.LookRotation(target);
						state = State.PreDrop;
					} else {
						jumpState.enabled = true;
						jumpState.layer = 20;
						jumpState.speed = 0f;
						jumpState.weight = 0f;
						
						endRotation = Quaternion.LookRotation(-target);
						state = State.PreJump;
					}
					
					return;
				}
			}
		}

		// The agent's current velocity is saved so that SmoothDamp in the approach states starts
		// from it.
		velocity = agent.velocity;
		desiredVelocity = agent.desiredVelocity;
	}
	
	protected virtual void UpdatePreDrop() {
		transform.position = Vector3.SmoothDamp(transform.position, startPosition, ref velocity, 0.3f);

		// The remaining distance, clamped to 0..1, drives both the turn and the clip, which blend
		// in over the last unit. For example, 0.5 units away gives a weight of 0.5 and a
		// normalizedTime of 0.125.
		float delta = Mathf.Clamp01(Vector3.Distance(transform.position, startPosition));
		transform.rotation = Quaternion.Slerp(startRotation, endRotation, 1f - delta);
		
		dropState.weight = 1 - delta;
		dropState.normalizedTime = 0.25f - delta * 0.25f;
		
		// Below 0.1 units the approach is finished, and the clip resumes from its quarter mark.
		if (delta < epsilon) {
			time = 0.25f;
			dropState.weight = 1;
			state = State.StartDrop;
		}
	}

	protected virtual void UpdateStartDrop() {
		// The clip advances from 0.25 to 0.5 in real time, so this phase lasts a quarter second
		// with the character held still.
		time = Mathf.MoveTowards(time, 0.5f, Time.deltaTime);
		
		transform.rotation = endRotation;
		
		dropState.normalizedTime = time;
		
		if (Mathf.Approximately(time, 0.5f)) {
			dropVelocity = 0;
			state = State.Drop;
		}
	}

	protected virtual void UpdateDrop() {
		Vector3 position = transform.position;
		// The fall stops 2 units above the lower end. For example, a top at 5 and a bottom at 1
		// fall from about 5 down to 3.
		float dropOffPosition = endPosition.y + 2f;
		
		// Gravity of 9.8 units per second squared is accumulated from rest.
		dropVelocity -= 9.8f * Time.deltaTime;
		position.y += dropVelocity * Time.deltaTime;
		if (position.y <= dropOffPosition) {
			position.y = dropOffPosition;
		}
		
		// delta is the fraction of the fall done: 0 at the top and 1 at the stop height. For
		// example, top 5, stop 3 and y 4 give 0.5. The horizontal position follows delta so the
		// arc ends above the lower point.
		float delta = 1f - ((position.y - dropOffPosition) / (startPosition.y - dropOffPosition));
		position.x = Mathf.Lerp(startPosition.x, endPosition.x, delta);
		position.z = Mathf.Lerp(startPosition.z, endPosition.z, delta);
		
		dropState.normalizedTime = Lerp.Linear(0.5f, 1f, delta, 0, 1);
		
		transform.position = position;
		transform.rotation = endRotation;
		
		// The clamp above makes delta exactly 1 at the stop height, so this exact check succeeds.
		// The character then snaps down the last 2 units.
		if (delta == 1f) {
			transform.position = endPosition;
			dropState.enabled = false;
			animation.Play(landState.name);
			animation.Sample();
			landState.weight = 1f/2f;
			state = State.Land;
		}
	}

	/// <summary>
	/// This state runs for a single frame: it completes the link, restarts the walk and run clips
	/// at their quarter mark, and returns control to the agent.
	/// </summary>
	protected virtual void UpdateLand() {
		transform.rotation = endRotation;
		state = State.Inactive;
		walkState.normalizedTime = 0.25f;
		runState.normalizedTime = 0.25f;
		
		agent.CompleteOffMeshLink();
		agent.updatePosition = true;
		agent.updateRotation = true;
	}

	protected virtual void UpdatePreJump() {
		transform.position = Vector3.SmoothDamp(transform.position, endPosition, ref velocity, 0.3f);

		// Works the same as the drop approach, but measures to the lower end, where the jump
		// starts.
		float delta = Mathf.Clamp01(Vector3.Distance(transform.position, endPosition));
		transform.rotation = Quaternion.Slerp(startRotation, endRotation, 1f - delta);
		
		jumpState.weight = 1 - delta;
		jumpState.normalizedTime = 0.25f - delta * 0.25f;
		
		if (delta < epsilon) {
			time = 0;
			jumpState.weight = 1;
			state = State.Jump;
		}
	}

	protected virtual void UpdateJump() {
		Vector3 position = transform.position;
		
		// time runs from 0 to 1 at a rate equal to the height, so a 4 unit climb takes 0.25
		// seconds.
		time = Mathf.MoveTowards(time, 1f, Time.deltaTime * (startPosition.y - endPosition.y));
		
		// The jump rises only to 2 units below the top, and the character is snapped up to the top
		// when it ends.
		position.y = Mathf.Lerp(endPosition.y, startPosition.y - 2f, time);
		position.x = Lerp.EaseOut(endPosition.x, startPosition.x, time, 0f, 1f);
		position.z = Lerp.EaseOut(endPosition.z, startPosition.z, time, 0f, 1f);
		// Adds an arc that is 0 at both ends and peaks at 0.25 units when time is 0.5.
		position.y += (1f - Mathf.Pow(time * 2 - 1, 2)) * 0.25f;
		
		jumpState.normalizedTime = Mathf.Lerp(0.25f, 1f, time);
		
		transform.position = position;
		transform.rotation = endRotation;
		
		// MoveTowards lands exactly on 1, so this check ends the jump on the frame it arrives.
		if (time == 1f) {
			transform.position = startPosition;
			jumpState.enabled = false;
			animation.Play(climbState.name);
			animation.Sample();
			climbState.weight = 1;
			time = 0f;
			state = State.Climb;
		}
	}

	protected virtual void UpdateClimb() {
		// The climb clip gets one second before the link completes and the agent resumes.
		time = Mathf.MoveTowards(time, 1f, Time.deltaTime);
		
		if (time == 1f) {
			climbState.weight = 1/2f;
			transform.rotation = endRotation;
			state = State.Inactive;
			walkState.normalizedTime = 0.25f;
			runState.normalizedTime = 0.25f;
			
			agent.CompleteOffMeshLink();
			agent.updatePosition = true;
			agent.updateRotation = true;
		}
	}
}
