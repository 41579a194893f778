// The host API's part for audio, animation and resources: what a scene's builder gets from Unity's
// editor (clips and text files assigned in the inspector, an Animation's clips).
namespace UnityEngine
{
	public static partial class Host
	{
		// Adds (or replaces) a state of that name and clip length in seconds; it starts stopped, at weight 0.
		public static AnimationState AddAnimationState(Animation animation, string name, float length)
		{
			return animation.AddState(name, length);
		}

		// A blank clip of that length in seconds, as an imported sound file would be.
		public static AudioClip CreateAudioClip(string name, float length = 1f)
		{
			return new AudioClip { name = name, length = length };
		}

		// A text file, as an imported .xml or .txt would be.
		public static TextAsset CreateTextAsset(string name, string text)
		{
			return new TextAsset { name = name, text = text };
		}
	}
}
