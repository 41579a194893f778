// Stand-in for UnityEngine.NavMesh (Unity 4 API): there is no mesh; everywhere is walkable but the
// areas the host marks unwalkable (Host.SetUnwalkable).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class NavMesh
	{
		internal static readonly List<Bounds> unwalkable = new List<Bounds>();

		internal static bool IsWalkable(Vector3 point)
		{
			foreach (Bounds area in unwalkable)
			{
				if (area.Contains(point)) return false;
			}
			return true;
		}

		// Engine.Reset calls this one hook of the physics and navigation part.
		internal static void Reset()
		{
			unwalkable.Clear();
			Physics.Reset();
		}
	}
}
