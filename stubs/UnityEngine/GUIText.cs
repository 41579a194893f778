// Stand-in for UnityEngine.GUIText (Unity 4 API): a line of screen text. It keeps its text and settings;
// the host reads the text to show what is on screen.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Vector2 pixelOffset;
		public Font font;
		public Material material = new Material();

		// The stand-in's monospaced font: a character cell is 16 by 24 pixels.
		internal const float CharWidth = 16f, LineHeight = 24f;

		// The pixels that the text covers, placed by the object's viewport position, the anchor and
		// the pixel offset.
		public Rect GetScreenRect()
		{
			string[] rows = text.Split('\n');
			int columns = 0;
			foreach (string row in rows) columns = Mathf.Max(columns, row.Length);
			float width = columns * CharWidth, height = rows.Length * LineHeight;
			int a = (int)anchor;
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x - width * (a % 3) * 0.5f;
			float y = p.y * Screen.height + pixelOffset.y - height * (1f - (a / 3) * 0.5f);
			return new Rect(x, y, width, height);
		}
	}
}
