// Stand-in for the MIDI input add-on: MidiControl.main holds the state of the 128 control-change
// controllers. No device is opened here; a MIDI driver hands each incoming message to OnMidiMessage.
using UnityEngine;

public class MidiControl : MonoBehaviour
{
	public class Controller
	{
		public float value;
		// False until the controller sends.
		public bool active;
	}

	public static MidiControl main;

	public Controller[] cc = new Controller[128];

	void Awake()
	{
		main = this;
		for (int i = 0; i < cc.Length; i++) cc[i] = new Controller();
	}

	// A control change (status 0xB0 to 0xBF, any channel) sets its controller's value, 0..127 as 0..1.
	public void OnMidiMessage(int status, int controller, int value)
	{
		if ((status & 0xF0) != 0xB0) return;
		Controller c = cc[controller & 0x7F];
		c.value = (value & 0x7F) / 127f;
		c.active = true;
	}
}
