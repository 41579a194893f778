/*
 * Registers the first dog to start as the static main instance, cleared on destroy, and loops all
 * its clips at speed 2.4.
 */
using UnityEngine;

public class Dog : MonoBehaviour {
	[HideInInspector]
	public NavMeshAgent agent;
	
	public static Dog main;
	
	public void Start() {
		if (!main) {
			main = this;
		}
		
		agent = GetComponent<NavMeshAgent>();
		
		foreach (AnimationState state in animation) {
			state.speed = 2.4f;
			state.wrapMode = WrapMode.Loop;
		}
	}
	
	public void OnDestroy() {
		if (main == this) {
			main = null;
		}
	}
}
