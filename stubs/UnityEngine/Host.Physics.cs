// The host API of the physics and navigation part of the engine stand-in: what the navigation mesh,
// baked in Unity's editor, would say.
namespace UnityEngine
{
	public static partial class Host
	{
		// A point inside the area is off the navigation mesh: NavMeshAgent.SetDestination to it fails.
		// Cleared by Reset.
		public static void SetUnwalkable(Bounds area) { NavMesh.unwalkable.Add(area); }
	}
}
