/*
 * Spins the object about Y at speedFactor degrees per second.
 */
using UnityEngine;

public class BureauFan : MonoBehaviour {
  public float speedFactor;

  public void Update() {
    transform.localEulerAngles = new Vector3(
      0f,
      Time.time * speedFactor,
      0f
    );
  }
}
