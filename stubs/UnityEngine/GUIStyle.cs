// Stand-in for UnityEngine.GUIStyle and GUIStyleState (Unity 4 API): plain values; nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public Font font;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}
}
