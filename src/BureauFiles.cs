/*
 * Each late frame, sets the lamp glow's _Albedo to the lighting blend.
 */
using UnityEngine;

public class BureauFiles : MonoBehaviour {
  public Transform lampGlow;

  public void LateUpdate() {
    lampGlow.renderer.material.SetFloat(
      "_Albedo",
      BureauLighting.main.blend
    );
  }
}
