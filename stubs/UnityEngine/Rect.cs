// Stand-in for UnityEngine.Rect (Unity 4 API): a 2D rectangle from x, y, width and height (screen or GUI space).
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height)
		{
			x = left;
			y = top;
			this.width = width;
			this.height = height;
		}

		public static Rect MinMaxRect(float left, float top, float right, float bottom)
		{
			return new Rect(left, top, right - left, bottom - top);
		}

		// Setting one edge keeps the opposite edge where it is.
		public float xMin {
			get { return x; }
			set { width += x - value; x = value; }
		}

		public float xMax {
			get { return x + width; }
			set { width = value - x; }
		}

		public float yMin {
			get { return y; }
			set { height += y - value; y = value; }
		}

		public float yMax {
			get { return y + height; }
			set { height = value - y; }
		}

		public Vector2 center {
			get { return new Vector2(x + width / 2f, y + height / 2f); }
			set { x = value.x - width / 2f; y = value.y - height / 2f; }
		}

		// The min edges are inside, the max edges outside.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		// Only x and y count.
		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}
}
