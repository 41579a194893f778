/*
 * The first instance becomes main; Clean and Idle crossfade between a cleaning animation and an
 * idle animation over one second.
 */
using UnityEngine;

public class LowerDepthsRiftHarry : MonoBehaviour {
	public static LowerDepthsRiftHarry main;

	public void Awake() {
		if (main == null) main = this;
	}

	public void Start() {
	}

	public void Clean() {
		animation.CrossFade("HarryBarClean", 1);
	}

	public void Idle() {
		animation.CrossFade("HarryBarIdle1", 1);
	}
}
