/*
 * The first instance becomes main; Drunken crossfades to another idle animation over two seconds.
 */
using UnityEngine;

public class LowerDepthsRiftEvelyn : MonoBehaviour {
	public static LowerDepthsRiftEvelyn main;

	public void Awake() {
		if (main == null) main = this;
	}

	public void Drunken() {
		animation.CrossFade("EvelynBarIdle2", 2);
	}
}
