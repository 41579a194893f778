// Stand-in for UnityEngine.GL (Unity 4 API): immediate-mode drawing, which here draws nothing.
namespace UnityEngine
{
	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 mat) { }
		public static void LoadOrtho() { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
