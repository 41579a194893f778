// Stand-in for UnityEngine.RaycastHit (Unity 4 API): where a ray cast met a collider's bounds.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
	}
}
