// Stand-in for UnityEngine.AudioSource (Unity 4 API): no sound is made. It keeps its clip and levels;
// while it plays, its time runs by the frame's time × pitch until the clip's end, where it stops, or
// wraps when it loops. Time stands while AudioListener.pause is set.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float sourceVolume = 1f, sourcePitch = 1f, sourcePan, playTime;
		bool playing, paused;

		public float volume
		{
			get { return sourceVolume; }
			set { sourceVolume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return sourcePitch; }
			set { sourcePitch = value; }
		}

		// -1 (left) to 1 (right).
		public float pan
		{
			get { return sourcePan; }
			set { sourcePan = Mathf.Clamp(value, -1f, 1f); }
		}

		// Seconds into the clip.
		public float time
		{
			get { return playTime; }
			set { playTime = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
		}

		public bool isPlaying { get { return playing; } }

		// Resumes a paused source; otherwise starts the clip from its beginning. A disabled source, or one
		// without a clip, does not play.
		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
			if (!paused) playTime = 0f;
			playing = true;
			paused = false;
		}

		public void Stop()
		{
			playing = paused = false;
			playTime = 0f;
		}

		// Keeps the time, for Play to resume from.
		public void Pause()
		{
			if (!playing) return;
			playing = false;
			paused = true;
		}

		void Advance(float dt)
		{
			if (clip == null)
			{
				Stop();
				return;
			}
			float length = clip.length;
			playTime += dt * sourcePitch;
			if (playTime >= 0f && playTime < length) return;
			if (loop && length > 0f) playTime -= Mathf.Floor(playTime / length) * length;
			else Stop();
		}

		internal static void Step()
		{
			if (AudioListener.pause) return;
			float dt = Time.deltaTime;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is AudioSource source && source.playing && source.enabled && !source.destroyed) source.Advance(dt);
				}
			}
		}
	}
}
