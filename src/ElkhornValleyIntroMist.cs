/*
 * Scrolls this material's main texture along x at a constant rate.
 */
using UnityEngine;

public class ElkhornValleyIntroMist : MonoBehaviour {

	public float timeScale;

	public void Update () {
		renderer.material.mainTextureOffset = new Vector2( -Time.time * timeScale, 0 );
	}
	
}
