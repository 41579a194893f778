// Stand-in for the headset SDK's OVRDevice. No headset is here: a sensor reads the orientation that the
// host sets (as the headset is turned), and re-centring a sensor makes its present orientation the new
// straight ahead and notes the game time when it was done.
using System.Collections.Generic;
using UnityEngine;

public static class OVRDevice
{
	static readonly Dictionary<int, float> recentred = new Dictionary<int, float>();
	static readonly Dictionary<int, Quaternion> sensed = new Dictionary<int, Quaternion>();
	static readonly Dictionary<int, Quaternion> ahead = new Dictionary<int, Quaternion>();

	public static void ResetOrientation(int sensor)
	{
		recentred[sensor] = Time.time;
		ahead[sensor] = Sensed(sensor);
	}

	// The game time of the sensor's last re-centring; -1 when it never was.
	public static float LastResetTime(int sensor)
	{
		float time;
		return recentred.TryGetValue(sensor, out time) ? time : -1f;
	}

	// What the host sets: the sensor's raw orientation.
	public static void SetOrientation(int sensor, Quaternion orientation) { sensed[sensor] = orientation; }

	// The sensor's orientation from its straight ahead; false when the sensor reads nothing.
	public static bool GetOrientation(int sensor, ref Quaternion orientation)
	{
		if (!sensed.ContainsKey(sensor)) return false;
		Quaternion straight;
		if (!ahead.TryGetValue(sensor, out straight)) straight = Quaternion.identity;
		orientation = Quaternion.Inverse(straight) * sensed[sensor];
		return true;
	}

	static Quaternion Sensed(int sensor)
	{
		Quaternion orientation;
		return sensed.TryGetValue(sensor, out orientation) ? orientation : Quaternion.identity;
	}
}
