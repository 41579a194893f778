// Stand-in for UnityEngine.MeshCollider (Unity 4 API): its bounds are those of its mesh through the
// transform; without a mesh it collides with nothing.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds WorldBounds()
		{
			return sharedMesh == null ? base.WorldBounds() : ToWorld(sharedMesh.bounds);
		}

		internal override bool HasShape() { return sharedMesh != null; }
	}
}
