// Stand-in for UnityEngine.GUI (Unity 4 API): immediate-mode GUI that draws nothing but records what
// each OnGUI pass shows (labels, buttons, textures with their colour). A button returns true in the pass
// after the host clicked its text (Host.Click).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly List<(string kind, string text, Color color)> pass = new List<(string, string, Color)>();
		internal static List<(string kind, string text, Color color)> shown = new List<(string, string, Color)>();
		internal static readonly HashSet<string> clicks = new HashSet<string>();
		static readonly HashSet<string> clicksThisPass = new HashSet<string>();

		public static Color color = Color.white;

		internal static void BeginPass()
		{
			pass.Clear();
			color = Color.white;
			clicksThisPass.Clear();
			clicksThisPass.UnionWith(clicks);
			clicks.Clear();
		}

		internal static void EndPass() { shown = new List<(string, string, Color)>(pass); }

		internal static void Reset()
		{
			pass.Clear();
			shown.Clear();
			clicks.Clear();
			clicksThisPass.Clear();
		}

		internal static void Record(string kind, string text) { pass.Add((kind, text, color)); }

		internal static bool Clicked(string text)
		{
			Record("button", text);
			return clicksThisPass.Remove(text);
		}

		public static void DrawTexture(Rect position, Texture image) { Record("texture", image == null ? "" : image.name); }
	}
}
