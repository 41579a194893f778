// Stand-in for UnityEngine.Material (Unity 4 API): a table of shader properties that keeps what is set, the
// main texture's offset, and its shader's tags (plain values that a scene's builder gives with
// Host.SetMaterialTag). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();
		internal readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		internal Renderer owner;

		public Vector2 mainTextureOffset;

		// A blank material, as a scene's builder makes one.
		public Material() { }

		// A copy of the source's properties, offset and tags.
		public Material(Material source)
		{
			name = source.name;
			values = new Dictionary<string, Vector4>(source.values);
			tags = new Dictionary<string, string>(source.tags);
			mainTextureOffset = source.mainTextureOffset;
		}

		public void SetFloat(string name, float value) { values[name] = new Vector4(value, 0, 0, 0); }
		public float GetFloat(string name) { return values.TryGetValue(name, out Vector4 v) ? v.x : 0f; }
		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return values.TryGetValue(name, out Vector4 v) ? (Color)v : new Color(0, 0, 0, 0); }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public Vector4 GetVector(string name) { return values.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }

		public string GetTag(string tag, bool searchFallbacks, string defaultValue)
		{
			return tags.TryGetValue(tag, out string value) ? value : defaultValue;
		}

		// Draws nothing.
		public bool SetPass(int pass) { return true; }
	}
}
