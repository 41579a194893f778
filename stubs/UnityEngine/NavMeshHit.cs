// Stand-in for UnityEngine.NavMeshHit (Unity 4 API): the result of NavMeshAgent.Raycast.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; internal set; }
	}
}
