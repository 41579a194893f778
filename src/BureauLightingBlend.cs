/*
 * Each late frame, sets _Albedo between minIntensity and maxIntensity by the lighting blend; 0
 * gives min.
 */
using UnityEngine;

public class BureauLightingBlend : MonoBehaviour {
  public float minIntensity;
  public float maxIntensity;

  public void LateUpdate() {
    renderer.material.SetFloat(
      "_Albedo", 
      Mathf.Lerp(
        minIntensity,
        maxIntensity,
        BureauLighting.main.blend
      )
    );
  }
}
