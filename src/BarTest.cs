/*
 * Sweeps the main camera's local x from -10 to 10 and wraps, repeating speed times per second.
 * While MIDI channel 0 is active, that channel's value sets x instead.
 */
using UnityEngine;

public class BarTest : MonoBehaviour
{
	public float speed;	
	
	public void Update()
	{
		float pos = Mathf.Repeat(Time.time * speed, 1.0f);
		Vector3 localPos = Camera.main.transform.localPosition;
		localPos.x = (pos * 2.0f - 1.0f) * 10.0f;
		Camera.main.transform.localPosition = localPos;
		
		// debug
		if (MidiControl.main != null && MidiControl.main.cc[0].active)
		{
			localPos.x = (MidiControl.main.cc[0].value * 2.0f - 1.0f) * 10.0f;
			Camera.main.transform.localPosition = localPos;
		}
	}
}
