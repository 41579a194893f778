// Stand-in for UnityEngine.AudioListener (Unity 4 API): the component that hears, and the listener's
// static volume and pause, kept as plain values.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;

		// While set, no AudioSource's time runs.
		public static bool pause;

		internal static void Reset()
		{
			volume = 1f;
			pause = false;
		}
	}
}
