// Stand-in for UnityEngine.Animation (Unity 4 API): the legacy animation component. It holds named
// AnimationStates (the scene's builder adds them with Host.AddAnimationState); Play, CrossFade, Blend
// and Stop set their weights, times and enabled flags, and each frame (after Update and the coroutines)
// the enabled states' time runs by their speed and their weights move toward their fade targets.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		// Plain (not readonly) lists, so that Instantiate copies them.
		List<AnimationState> states = new List<AnimationState>();
		List<int> syncedLayers = new List<int>();

		// Null when it has no state of that name.
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		internal AnimationState AddState(string name, float length)
		{
			states.RemoveAll(s => s.name == name);
			AnimationState state = new AnimationState { name = name, length = length };
			states.Add(state);
			return state;
		}

		AnimationState Find(string name)
		{
			AnimationState state = this[name];
			if (state == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return state;
		}

		// At once, at weight 1, stopping the others of its layer; it is not rewound if it already plays.
		public bool Play(string animation)
		{
			AnimationState state = Find(animation);
			if (state == null) return false;
			foreach (AnimationState other in states)
			{
				if (other != state && other.layer == state.layer && other.enabled) other.Stop();
			}
			state.Begin();
			state.weight = 1f;
			state.fading = false;
			return true;
		}

		// Fades it in over the time and the others of its layer out; those stop when faded out.
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = Find(animation);
			if (state == null) return;
			foreach (AnimationState other in states)
			{
				if (other != state && other.layer == state.layer && other.enabled) other.FadeTo(0f, fadeLength, true);
			}
			state.Begin();
			state.FadeTo(1f, fadeLength, false);
		}

		// Moves its weight to the target over the time; the other states are left as they are.
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = Find(animation);
			if (state == null) return;
			state.Begin();
			state.FadeTo(targetWeight, fadeLength, false);
		}

		// Every state stops and rewinds.
		public void Stop()
		{
			foreach (AnimationState state in states) state.Stop();
		}

		// Unity poses the object from the states here; the stand-in has no pose.
		public void Sample() { }

		// The enabled states of the layer advance at one normalized speed, their weighted mean.
		public void SyncLayer(int layer)
		{
			if (!syncedLayers.Contains(layer)) syncedLayers.Add(layer);
		}

		void Advance(float dt)
		{
			var layerSpeeds = new Dictionary<int, float>();
			foreach (int layer in syncedLayers)
			{
				float sum = 0f, total = 0f;
				foreach (AnimationState s in states)
				{
					if (!s.enabled || s.layer != layer || s.length <= 0f) continue;
					sum += s.weight * s.normalizedSpeed;
					total += s.weight;
				}
				if (total > 0f) layerSpeeds[layer] = sum / total;
			}
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				float speed = layerSpeeds.TryGetValue(s.layer, out float normalized) ? normalized * s.length : s.speed;
				s.Advance(dt * speed);
			}
			foreach (AnimationState s in states.ToArray())
			{
				if (s.enabled) s.UpdateFade(dt);
			}
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is Animation a && a.enabled && !a.destroyed) a.Advance(dt);
				}
			}
		}
	}
}
