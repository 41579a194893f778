// Stand-in for UnityEngine.AnimationState (Unity 4 API): the playback of one clip of an Animation: its
// time, speed, weight, layer, enabled flag and wrap mode. Animation.Step runs it; no pose is computed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		bool isEnabled;
		List<Transform> mixingTransforms = new List<Transform>();

		// A fade toward a weight (CrossFade, Blend); a state crossfaded out stops at weight 0.
		internal bool fading, stopWhenFaded;
		internal float fadeTarget, fadeRate;

		// On PingPong's way back.
		internal bool backwards;

		public string name { get; internal set; }
		public float length { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }

		// Default: as Once, the clip's own mode here.
		public WrapMode wrapMode { get; set; }

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (!value) fading = false;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		// The share of the clip played each second: speed / length.
		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		// Kept only: no pose is computed.
		public void AddMixingTransform(Transform mix, bool recursive = true) { mixingTransforms.Add(mix); }

		internal void Stop()
		{
			isEnabled = fading = backwards = false;
			time = 0f;
			weight = 0f;
		}

		// Starts it from the beginning unless it already plays.
		internal void Begin()
		{
			if (isEnabled) return;
			isEnabled = true;
			backwards = false;
			time = 0f;
		}

		internal void FadeTo(float target, float fadeLength, bool stopAtZero)
		{
			stopWhenFaded = stopAtZero;
			if (fadeLength <= 0f)
			{
				weight = target;
				fading = false;
				if (stopAtZero && target <= 0f) Stop();
				return;
			}
			fading = true;
			fadeTarget = target;
			fadeRate = Mathf.Abs(target - weight) / fadeLength;
		}

		// Moves the time by the delta and applies the wrap mode at the clip's ends.
		internal void Advance(float delta)
		{
			float t = time + (backwards ? -delta : delta);
			switch (wrapMode)
			{
				case WrapMode.Loop:
					time = length > 0f ? Mathf.Repeat(t, length) : 0f;
					break;
				case WrapMode.PingPong:
					for (int i = 0; length > 0f && (t > length || t < 0f) && i < 1000; i++)
					{
						t = t > length ? 2f * length - t : -t;
						backwards = !backwards;
					}
					time = length > 0f ? t : 0f;
					break;
				case WrapMode.ClampForever:
					time = Mathf.Clamp(t, 0f, length);
					break;
				default:
					if (t >= length || t < 0f) Stop();
					else time = t;
					break;
			}
		}

		internal void UpdateFade(float dt)
		{
			if (!fading) return;
			weight = Mathf.MoveTowards(weight, fadeTarget, fadeRate * dt);
			if (weight != fadeTarget) return;
			fading = false;
			if (stopWhenFaded && weight <= 0f) Stop();
		}
	}
}
