/*
 * Makes named animation states on this object mirror states on another Animation each frame. Start
 * pairs the states by name, and LateUpdate copies the enabled flag, layer, weight and normalized
 * time, then samples the pose at once.
 */
using UnityEngine;
[System.Serializable]
public class AnimationNameMap {
	public string from;
	public string to;
}
public class AnimationStateMap {
	public AnimationState from;
	public AnimationState to;
}
public class CopyAnimation : MonoBehaviour {
	public Animation targetAnimation;
	public AnimationNameMap[] map;
	protected AnimationStateMap[] _stateMap;
	public void Start() {
		_stateMap = new AnimationStateMap[map.Length];
		for (int i = 0; i < map.Length; i++) {
			AnimationNameMap n = map[i];
			AnimationStateMap a = new AnimationStateMap();
			a.from = targetAnimation[n.from];
			a.to = animation[n.to];
            // Speed 0 stops this state's own clock, so only the copied time moves it.
            a.to.speed = 0;
            _stateMap[i] = a;
		}
	}
	/// <summary>
	/// Runs in LateUpdate, after the target's animation has advanced this frame.
	/// </summary>
	public void LateUpdate() {
		// Copy enabled
		animation.enabled = targetAnimation.enabled;
		if (animation.enabled) {
		// Copy states
			foreach (AnimationStateMap a in _stateMap) {
				a.to.enabled = a.from.enabled;
				// Copy layer, weight, time
				if (a.to.enabled) {
					a.to.layer = a.from.layer;
					a.to.weight = a.from.weight;
                    a.to.normalizedTime = a.from.normalizedTime;
				}
			}
            // Applies the copied states to the pose straight away.
            animation.Sample();
		}
	}
}
