/*
 * Spins slowly around y while slowly pulsing its scale between 1 and 1.5.
 */
using UnityEngine;

public class ForestMoon : MonoBehaviour {

	public void Update () {
		transform.localEulerAngles = new Vector3(0,-Time.time * 5,0);
		transform.localScale = Vector3.one * Mathf.Lerp( 1f, 1.5f, Mathf.Cos( Time.time * 0.05f ) * 0.5f + 0.5f );
	}
}
