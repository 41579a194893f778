// Stand-in for UnityEngine.Physics (Unity 4 API): no physics engine; trigger tests and ray casts.
namespace UnityEngine
{
	public static class Physics
	{
		internal static void Step() { }
	}
}
