// Stand-in for UnityEngine.GL (Unity 4 API): immediate-mode drawing, which here draws nothing. The
// GL.LINES batches of the current frame are kept (the colour last set and the vertex count), which the
// host reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int LINES = 1;

		internal static readonly List<(Color color, int vertices)> lines = new List<(Color, int)>();
		static bool inLines;
		static Color current = UnityEngine.Color.white;

		public static void Begin(int mode)
		{
			inLines = mode == LINES;
			if (inLines) lines.Add((current, 0));
		}

		public static void End() { inLines = false; }

		public static void Color(Color c)
		{
			current = c;
			if (inLines) lines[lines.Count - 1] = (c, lines[lines.Count - 1].vertices);
		}

		public static void Vertex(Vector3 v) { AddVertex(); }
		public static void Vertex3(float x, float y, float z) { AddVertex(); }

		static void AddVertex()
		{
			if (inLines) lines[lines.Count - 1] = (lines[lines.Count - 1].color, lines[lines.Count - 1].vertices + 1);
		}

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 mat) { }
		public static void LoadOrtho() { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
