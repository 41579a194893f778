/*
 * While visible, sets _Albedo to the foreground intensity every frame.
 */
using UnityEngine;

public class BureauLightingForeground : MonoBehaviour {
  public void Update() {
    if (renderer.isVisible) {
      renderer.material.SetFloat(
        "_Albedo",
        BureauLighting.main.foregroundIntensity
      );
    }
  }
}
