// Stand-in for UnityEngine.AudioReverbFilter (Unity 4 API): keeps its levels (millibels); no sound.
namespace UnityEngine
{
	public class AudioReverbFilter : Behaviour
	{
		public float dryLevel;
		public float reverbLevel;
	}
}
