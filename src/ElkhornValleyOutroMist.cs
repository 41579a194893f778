using UnityEngine;

/// <summary>
/// Offsets the main texture along x by time times timeScale, giving continuous scrolling.
/// </summary>
public class ElkhornValleyOutroMist : MonoBehaviour {

	public float timeScale ;

	public void Update () {
		renderer.material.mainTextureOffset = new Vector2( -Time.time * timeScale, 0 );
	}
}
