// Stand-in for UnityEngine.Graphics (Unity 4 API): drawing calls, which here draw nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
	}
}
