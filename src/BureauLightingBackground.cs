/*
 * While visible, sets _Albedo to the background intensity every frame.
 */
using UnityEngine;

public class BureauLightingBackground : MonoBehaviour {
  public void Update() {
    if (renderer.isVisible) {
      renderer.material.SetFloat(
        "_Albedo",
        BureauLighting.main.backgroundIntensity
      );
    }
  }
}
