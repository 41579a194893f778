// Stand-in for the headset SDK's OVRDevice. No headset is here: re-centring a sensor only notes the game
// time when it was done, per sensor.
using System.Collections.Generic;
using UnityEngine;

public static class OVRDevice
{
	static readonly Dictionary<int, float> recentred = new Dictionary<int, float>();

	public static void ResetOrientation(int sensor) { recentred[sensor] = Time.time; }

	// The game time of the sensor's last re-centring; -1 when it never was.
	public static float LastResetTime(int sensor)
	{
		float time;
		return recentred.TryGetValue(sensor, out time) ? time : -1f;
	}
}
