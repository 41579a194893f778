using UnityEngine;

public class MidiControlTest : MonoBehaviour {
	
	public Transform obj;
	
	// Update is called once per frame
	public void Update () {
		// Lerp clamps its third argument to 0..1, giving a scale of 1 to 5. For example, 0.5 gives
		// 3.
		obj.localScale = Vector3.one * Mathf.Lerp(1.0f, 5.0f, MidiControl.main.cc[0].value);
	}
}
