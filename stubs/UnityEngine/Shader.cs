// Stand-in for UnityEngine.Shader (Unity 4 API): the shader globals, kept in a table that the tests read
// through Host.GlobalFloat, GlobalVector and GlobalColor.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Shader
	{
		internal static readonly Dictionary<string, Vector4> globals = new Dictionary<string, Vector4>();

		public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = new Vector4(value, 0, 0, 0); }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { globals[propertyName] = vec; }
		public static void SetGlobalColor(string propertyName, Color color) { globals[propertyName] = color; }

		internal static Vector4 Global(string propertyName)
		{
			return globals.TryGetValue(propertyName, out Vector4 v) ? v : Vector4.zero;
		}

		// Also clears the rest of the render part's state: which renderers the cameras saw, the gizmo colour,
		// the meshes drawn.
		internal static void Reset()
		{
			globals.Clear();
			Graphics.drawn.Clear();
			Renderer.Reset();
			Gizmos.color = Color.white;
		}
	}
}
