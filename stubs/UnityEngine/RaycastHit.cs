// Stand-in for UnityEngine.RaycastHit (Unity 4 API): where a ray cast met a collider's bounds.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
