// Stand-in for UnityEngine.NavMeshHit (Unity 4 API): the result of NavMeshAgent.Raycast.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		internal Vector3 m_Position;

		public Vector3 position { get { return m_Position; } }
	}
}
