// Stand-in for UnityEngine.AudioListener (Unity 4 API): the listener's volume and pause.
namespace UnityEngine
{
	public static class AudioListener
	{
		internal static void Reset() { }
	}
}
