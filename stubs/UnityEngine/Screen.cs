// Stand-in for UnityEngine.Screen (Unity 4 API): the window's size in pixels and the system cursor's
// state, plain values that the host may set.
namespace UnityEngine
{
	public static class Screen
	{
		internal const int DefaultWidth = 1280, DefaultHeight = 720;

		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static bool showCursor { get; set; }
		public static bool lockCursor { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset()
		{
			SetResolution(DefaultWidth, DefaultHeight, false);
			showCursor = true;
			lockCursor = false;
		}

		static Screen() { Reset(); }
	}
}
