// Stand-in for UnityEngine.BoxCollider (Unity 4 API): a box of size around center, in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() { return ToWorld(new Bounds(center, size)); }
	}
}
