// Stand-in for UnityEngine.Physics (Unity 4 API): no physics engine. Each fixed step sends the trigger
// messages of overlapping collider bounds; ray casts test collider bounds (triggers too, as in Unity 4).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		// Every layer but "Ignore Raycast" (2), Unity's default mask.
		const int DefaultRaycastLayers = ~(1 << 2);

		// The pairs that overlapped at the last step, by the colliders' instance ids.
		static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

		static List<Collider> LiveColliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is Collider collider && collider.Live()) found.Add(collider);
				}
			}
			return found;
		}

		// Enter when a pair (one of them a trigger, on different objects) begins to overlap, Stay at each
		// later step while it does, Exit when it stops. A pair whose collider was disabled, destroyed or
		// deactivated is forgotten without Exit, as in Unity 4.
		internal static void Step()
		{
			List<Collider> colliders = LiveColliders();
			Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
					if (bounds[i].Intersects(bounds[j])) now[Key(a, b)] = (a, b);
				}
			}
			var before = touching;
			touching = now;
			foreach (var pair in now)
			{
				Send(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (var pair in before)
			{
				if (!now.ContainsKey(pair.Key) && pair.Value.Item1.Live() && pair.Value.Item2.Live()) Send(pair.Value, "OnTriggerExit");
			}
		}

		static (int, int) Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		static void Send((Collider, Collider) pair, string message)
		{
			SendTo(pair.Item1, pair.Item2, message);
			SendTo(pair.Item2, pair.Item1, message);
		}

		// To every script of the collider's object, disabled ones too, as in Unity.
		static void SendTo(Collider receiver, Collider other, string message)
		{
			if (receiver.destroyed || !receiver.gameObject.activeInHierarchy) return;
			foreach (Component c in receiver.gameObject.components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) Messages.Invoke(c, message, other);
			}
		}

		internal static void Reset() { touching.Clear(); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// Nearest first. A collider whose bounds hold the ray's origin is not hit, as in Unity.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > distance) continue;
				hits.Add(new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
