// Stand-in for UnityEngine.Material (Unity 4 API): a table of shader properties that keeps what is set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();

		public void SetFloat(string name, float value) { values[name] = new Vector4(value, 0, 0, 0); }
		public float GetFloat(string name) { return values.TryGetValue(name, out Vector4 v) ? v.x : 0f; }
		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return values.TryGetValue(name, out Vector4 v) ? (Color)v : new Color(0, 0, 0, 0); }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public Vector4 GetVector(string name) { return values.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
		public bool HasProperty(string name) { return values.ContainsKey(name); }
	}
}
