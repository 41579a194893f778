// Stand-in for UnityEngine.AudioHighPassFilter (Unity 4 API): keeps its cutoff (Hz); no sound.
namespace UnityEngine
{
	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}
}
