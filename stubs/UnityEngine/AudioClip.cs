// Stand-in for UnityEngine.AudioClip (Unity 4 API): art, here a blank placeholder with a length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}
}
