// Stand-in for UnityEngine.Mesh (Unity 4 API): keeps the geometry set on it; nothing is drawn.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Bounds bounds;
	}
}
