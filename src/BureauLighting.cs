/*
 * Holds the single lighting blend that the other bureau scripts read, turns it into two global
 * shader intensities, and can ease it toward a target over time.
 */
using UnityEngine;

public class BureauLighting : MonoBehaviour {
  public static BureauLighting main;
  public static float minLighting = 0.4f;

  public float blend;

  [HideInInspector]
  public float foregroundIntensity;
  [HideInInspector]
  public float backgroundIntensity;

  [HideInInspector]
  public bool transition;
  [HideInInspector]
  public float transitionTarget;
  [HideInInspector]
  public float transitionDuration;

  public void Awake() {
    if (!main) {
      main = this;
    }
  }

  public void Update() {
    // Blend 0 gives foreground 1 and background 0.4, blend 1 reverses that, and blend 0.5 gives
    // 0.7 for both.
    foregroundIntensity = Mathf.Lerp(minLighting, 1f, 1.0f-blend);
    backgroundIntensity = Mathf.Lerp(minLighting, 1f, blend);

    Shader.SetGlobalFloat(
      "_BureauForegroundIntensity",
      foregroundIntensity
    );

    Shader.SetGlobalFloat(
      "_BureauBackgroundIntensity",
      backgroundIntensity
    );

    if (transition) {
      // The step is deltaTime/duration, so a full 0-to-1 change takes duration seconds, e.g. 0.5
      // per second for a duration of 2.
      blend = Mathf.MoveTowards(
        blend, 
        transitionTarget, 
        Time.deltaTime/transitionDuration
      );

      if (Mathf.Approximately(blend, transitionTarget)) {
        transition = false;
      }
    }
  }

  public void StartTransition(float target, float duration) {
    transitionDuration = duration;
    transitionTarget = target;
    transition = true;
  }

  public void ClearTransition() {
    transition = false;
    transitionTarget = 0;
    transitionDuration = 0;
  }
}
