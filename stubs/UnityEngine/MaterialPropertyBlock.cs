// Stand-in for UnityEngine.MaterialPropertyBlock (Unity 4 API): property values for one draw call; it
// keeps them, and nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void AddFloat(string name, float value) { floats[name] = value; }
		public void Clear() { floats.Clear(); }
	}
}
