// Stand-in for UnityEngine.NavMeshAgent (Unity 4 API): no path finding; the agent moves straight towards
// its destination at its speed (each frame, after Update and the coroutines), stops there, and turns its transform toward its motion at angularSpeed. It keeps its own position, which
// it copies to the transform while updatePosition holds; a script that moves the transform moves it.
// On its way it stops on an OffMeshLink whose end it comes to (within radius) when the other end is
// nearer to the destination, until CompleteOffMeshLink puts it at the other end.
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float radius = 0.5f;
		public bool updateRotation = true;
		// Plain values: movement ignores them.
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public int walkableMask = -1;

		// Nearer than this, it has arrived.
		const float Arrived = 1e-4f;

		bool placed, hasDestination, stopped, onLink, positionUpdated = true;
		Vector3 agentPosition, lastWritten, target, moved;
		OffMeshLinkData linkData;

		// Hides Behaviour.enabled so that an agent turned off and on again, even within a frame, starts
		// afresh from the transform's position without a path, as in Unity.
		// Turned off or on, it takes the transform's position when it next moves.
		internal void EnabledChanged() { placed = false; }

		bool Live() { return !destroyed && enabled && gameObject.activeInHierarchy; }

		// Places a newly live agent at its transform, and takes up a move that a script gave the transform.
		void Sync()
		{
			if (!Live()) return;
			if (!placed)
			{
				placed = true;
				agentPosition = lastWritten = target = transform.position;
				hasDestination = stopped = onLink = false;
				moved = Vector3.zero;
			}
			else if (positionUpdated && transform.position != lastWritten)
			{
				agentPosition = lastWritten = transform.position;
			}
		}

		public bool updatePosition
		{
			get { return positionUpdated; }
			set
			{
				// Turned back on, the transform goes to the agent's position.
				if (value && !positionUpdated && placed && Live()) WritePosition();
				positionUpdated = value;
			}
		}

		void WritePosition() { transform.position = lastWritten = agentPosition; }

		public Vector3 destination
		{
			get
			{
				Sync();
				return target;
			}
		}

		// False, leaving the destination as it was, for a point that the host marked unwalkable or when
		// the agent is off. A new destination moves a stopped agent again.
		public bool SetDestination(Vector3 target)
		{
			Sync();
			if (!Live() || !NavMesh.IsWalkable(target)) return false;
			this.target = target;
			hasDestination = true;
			stopped = false;
			return true;
		}

		public void Stop()
		{
			stopped = true;
			moved = Vector3.zero;
		}

		// The straight distance to the destination.
		public float remainingDistance
		{
			get
			{
				Sync();
				return Vector3.Distance(agentPosition, target);
			}
		}

		// Its speed towards the destination while it is on its way.
		public Vector3 desiredVelocity
		{
			get
			{
				Sync();
				if (!Moving()) return Vector3.zero;
				return (target - agentPosition).normalized * speed;
			}
		}

		// What it moved in the last frame, a second.
		public Vector3 velocity { get { return Live() ? moved : Vector3.zero; } }

		bool Moving()
		{
			return Live() && hasDestination && !stopped && !onLink && Vector3.Distance(agentPosition, target) > Arrived;
		}

		public bool isOnOffMeshLink { get { return Live() && onLink; } }

		public OffMeshLinkData currentOffMeshLinkData { get { return isOnOffMeshLink ? linkData : new OffMeshLinkData(); } }

		public void CompleteOffMeshLink()
		{
			if (!isOnOffMeshLink) return;
			onLink = false;
			agentPosition = linkData.endPos;
			if (positionUpdated) WritePosition();
		}

		// No mesh edges here: nothing is in the way, and the hit is the target.
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (GameObject go in Engine.SceneObjects())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is NavMeshAgent agent) || agent.destroyed) continue;
					if (agent.Live()) agent.Move(dt);
					else agent.placed = false;
				}
			}
		}

		void Move(float dt)
		{
			Sync();
			Vector3 start = agentPosition;
			if (Moving())
			{
				Vector3 toTarget = target - agentPosition;
				float distance = toTarget.magnitude;
				Vector3 next = speed * dt >= distance ? target : agentPosition + toTarget / distance * (speed * dt);
				if (FindLink(agentPosition, next, out OffMeshLink link, out Vector3 near, out Vector3 far))
				{
					next = near;
					onLink = true;
					linkData = new OffMeshLinkData { linkType = OffMeshLinkType.LinkTypeManual, startPos = near, endPos = far, offMeshLink = link };
				}
				agentPosition = next;
			}
			moved = dt > 0f ? (agentPosition - start) / dt : Vector3.zero;
			if (positionUpdated) WritePosition();
			Vector3 heading = new Vector3(moved.x, 0f, moved.z);
			if (updateRotation && heading.sqrMagnitude > 1e-8f)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(heading), angularSpeed * dt);
			}
		}

		// The first link end that the step from a to b passes within radius of, whose other end is nearer
		// to the destination.
		bool FindLink(Vector3 a, Vector3 b, out OffMeshLink found, out Vector3 near, out Vector3 far)
		{
			found = null;
			near = far = Vector3.zero;
			float best = float.MaxValue;
			foreach (OffMeshLink link in Object.FindObjectsOfType(typeof(OffMeshLink)))
			{
				if (link.startTransform == null || link.endTransform == null) continue;
				for (int end = 0; end < 2; end++)
				{
					Vector3 p = (end == 0 ? link.startTransform : link.endTransform).position;
					Vector3 q = (end == 0 ? link.endTransform : link.startTransform).position;
					if (Vector3.Distance(q, target) >= Vector3.Distance(p, target)) continue;
					Vector3 step = b - a;
					float t = step.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, step) / step.sqrMagnitude) : 0f;
					if (Vector3.Distance(a + step * t, p) > radius || t >= best) continue;
					best = t;
					found = link;
					near = p;
					far = q;
				}
			}
			return found != null;
		}
	}
}
