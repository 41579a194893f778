/*
 * Each frame, samples three separate noise sources at scaled time and publishes the three values
 * as the global shader color _Obsolete with full alpha. highQuality picks Cubic sampling over
 * Cosine sampling.
 */
using UnityEngine;

public class ObsoleteManager : MonoBehaviour {
	public bool  highQuality = false;
	public float scale		 = 1f;

	protected Noise1 r;
	protected Noise1 g;
	protected Noise1 b;

	public void Start() {
		r = new Noise1( 128 );
		g = new Noise1( 128 );
		b = new Noise1( 128 );
	}

	public void Update() {
		// These locals hide the fields of the same names, which is why the fields are reached
		// through this.
		float r;
		float g;
		float b;

		if ( highQuality ) {
			r = this.r.Cubic( ( Time.time * scale ) );
			g = this.g.Cubic( ( Time.time * scale ) );
			b = this.b.Cubic( ( Time.time * scale ) );
		} else {
			r = this.r.Cosine( ( Time.time * scale ) );
			g = this.g.Cosine( ( Time.time * scale ) );
			b = this.b.Cosine( ( Time.time * scale ) );
		}

		Shader.SetGlobalColor ( "_Obsolete", new Color( r, g, b, 1 ) );
	}
}
