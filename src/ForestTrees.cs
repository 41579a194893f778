/*
 * Advances a global shader time at a rate that noise varies between a quarter and full speed. Lerp
 * clamps, so the rate always stays within that range.
 */
using UnityEngine;

public class ForestTrees : MonoBehaviour {

	public float timeScale;

	[HideInInspector]
	public float time;

	protected Noise1 noise;

	public void Start() {
		noise = new Noise1(32);
	}

	public void Update () {

		float s = noise.Cosine( Time.time * timeScale );

		time += Time.deltaTime * Mathf.Lerp(0.25f,1f,s);

		Shader.SetGlobalFloat( "_ForestTreesTime", time );
	}
}
