// Stand-in for UnityEngine.GUILayout (Unity 4 API): automatic layout over GUI; it records the same
// labels and buttons and lays nothing out.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text) { GUI.Record("label", text); }
		public static void Label(string text, GUIStyle style) { GUI.Record("label", text); }
		public static bool Button(string text) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style) { return GUI.Clicked(text); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}
}
