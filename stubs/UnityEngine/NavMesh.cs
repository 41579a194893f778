// Stand-in for UnityEngine.NavMesh (Unity 4 API): the navigation mesh.
namespace UnityEngine
{
	public static class NavMesh
	{
		internal static void Reset() { }
	}
}
