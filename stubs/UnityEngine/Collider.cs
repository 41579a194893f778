// Stand-in for UnityEngine.Collider (Unity 4 API): a Component with its own enabled flag; its shape is
// kept only as an axis-aligned box in world space (bounds), which the trigger tests and ray casts use.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// False for a shape that collides with nothing (a MeshCollider without a mesh).
		internal virtual bool HasShape() { return true; }

		// Enabled, with a shape, on an active object that is still there.
		internal bool Live() { return !destroyed && enabled && gameObject.activeInHierarchy && HasShape(); }

		// The box around a local box taken through the transform (position, rotation, lossy scale).
		internal Bounds ToWorld(Bounds local)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 e = local.extents, extents = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				extents[i] = Mathf.Abs(m[i, 0]) * e.x + Mathf.Abs(m[i, 1]) * e.y + Mathf.Abs(m[i, 2]) * e.z;
			}
			return new Bounds(m.MultiplyPoint3x4(local.center), extents * 2f);
		}
	}
}
