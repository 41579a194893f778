// Stand-in for UnityEngine.Graphics (Unity 4 API): drawing calls, which here draw nothing. DrawMesh keeps
// the calls of the current frame (mesh, matrix and the block's floats), which the host reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Graphics
	{
		internal static readonly List<(Mesh mesh, Matrix4x4 matrix, Dictionary<string, float> floats)> drawn = new List<(Mesh, Matrix4x4, Dictionary<string, float>)>();

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties)
		{
			drawn.Add((mesh, matrix, properties == null ? new Dictionary<string, float>() : new Dictionary<string, float>(properties.floats)));
		}
	}
}
