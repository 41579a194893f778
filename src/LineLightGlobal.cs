/*
 * Records the first instance to wake as the scene-wide fallback light that LineLight reads.
 */
using UnityEngine;

public class LineLightGlobal : MonoBehaviour {
	public static LineLightGlobal main;
	public Light primaryLight;

	public void Awake() {
		if ( !main ) {
			main = this;
		}
	}
}
