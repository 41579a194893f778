// Part of the host API: the render part's values that a test reads or a scene's builder sets.
namespace UnityEngine
{
	public static partial class Host
	{
		// The shader globals as last set (0 when never set).
		public static float GlobalFloat(string name) { return Shader.Global(name).x; }
		public static Vector4 GlobalVector(string name) { return Shader.Global(name); }
		public static Color GlobalColor(string name) { return Shader.Global(name); }

		// A tag of the material's shader, such as "Queue" = "Transparent", as the shader file would give it.
		public static void SetMaterialTag(Material material, string tag, string value) { material.tags[tag] = value; }
	}
}
