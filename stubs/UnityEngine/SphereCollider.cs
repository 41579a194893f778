// Stand-in for UnityEngine.SphereCollider (Unity 4 API): a sphere around center, in the object's space;
// its bounds are the box around it.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		// The radius grows with the largest axis of the lossy scale, as in Unity.
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}
}
