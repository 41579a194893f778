// Stand-in for UnityEngine.Application (Unity 4 API): level loading through the levels that the host
// registers, and Quit, which ends the host's run.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer }

	public static class Application
	{
		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		// The level loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index >= 0 && index < Engine.levelOrder.Count ? Engine.levelOrder[index] : index.ToString();
		}

		public static void Quit() { Engine.quitRequested = true; }
	}
}
