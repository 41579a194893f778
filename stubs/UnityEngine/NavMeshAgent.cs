// Stand-in for UnityEngine.NavMeshAgent (Unity 4 API): navigation.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		internal static void Step() { }
	}
}
