using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that call an action later.
/// </summary>
public static class TimeUtils {
	public static IEnumerator Delay( System.Action action, float waitForSeconds ) {
		yield return new WaitForSeconds( waitForSeconds );
		action();
	}

	public static IEnumerator DelayOneFrame( System.Action action ) {
		yield return null;
		action();
	}
}
