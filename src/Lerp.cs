using UnityEngine;

/// <summary>
/// Easing from one value to another. The curve's input is t taken from start over length:
/// u = clamp01((t - start) / length).
/// </summary>
public static class Lerp {
	public static float Linear( float from, float to, float t, float start = 0f, float length = 1f ) {
		return Mathf.Lerp( from, to, Progress( t, start, length ) );
	}

	public static float EaseInOut( float from, float to, float t, float start = 0f, float length = 1f ) {
		float u = Progress( t, start, length );
		return Mathf.Lerp( from, to, u * u * ( 3f - 2f * u ) );
	}

	public static float EaseOut( float from, float to, float t, float start = 0f, float length = 1f ) {
		float u = Progress( t, start, length );
		return Mathf.Lerp( from, to, 1f - ( 1f - u ) * ( 1f - u ) );
	}

	private static float Progress( float t, float start, float length ) {
		return Mathf.Clamp01( ( t - start ) / length );
	}
}
