// Stand-in for UnityEngine.AudioSource (Unity 4 API): no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		internal static void Step() { }
	}
}
