// Stand-in for UnityEngine.PlayerPrefs (Unity 4 API): values kept for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Save does nothing here, unlike Unity's, which writes the values to disk.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void DeleteAll() { values.Clear(); }

		public static float GetFloat(string key, float defaultValue)
		{
			return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetFloat(string key, float value) { values[key] = value; }

		public static int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void Save() { }
	}
}
