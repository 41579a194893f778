using UnityEngine;

/// <summary>
/// Periodic one-dimensional value noise: one random sample per unit of x, repeating after the last,
/// interpolated between a sample and the next.
/// </summary>
public class Noise1 {
	public float[] samples;

	public Noise1( int sampleCount ) {
		samples = new float[sampleCount];
		for ( int i = 0; i < sampleCount; i++ ) {
			samples[i] = Random.value;
		}
	}

	/// <summary>
	/// The sample at that index, wrapping both ways: -1 is the last, sampleCount the first.
	/// </summary>
	public float Sample( int index ) {
		int n = samples.Length;
		return samples[( ( index % n ) + n ) % n];
	}

	public float Linear( float x ) {
		int i = (int) Mathf.Floor( x );
		return Mathf.Lerp( Sample( i ), Sample( i + 1 ), x - i );
	}

	public float Cosine( float x ) {
		int i = (int) Mathf.Floor( x );
		float f = ( 1f - Mathf.Cos( ( x - i ) * Mathf.PI ) ) * 0.5f;
		return Mathf.Lerp( Sample( i ), Sample( i + 1 ), f );
	}

	/// <summary>
	/// Catmull-Rom through the samples before and after, so the curve passes through each sample.
	/// </summary>
	public float Cubic( float x ) {
		int i = (int) Mathf.Floor( x );
		float f = x - i;
		float p0 = Sample( i - 1 ), p1 = Sample( i ), p2 = Sample( i + 1 ), p3 = Sample( i + 2 );
		return p1 + 0.5f * f * ( p2 - p0 + f * ( 2f * p0 - 5f * p1 + 4f * p2 - p3 + f * ( 3f * ( p1 - p2 ) + p3 - p0 ) ) );
	}
}
