/*
 * Tints green and enters screen-space cursor mode on hover, restores white on exit, and applies
 * the elevator fix on click.
 */
using UnityEngine;

public class BureauEmergencyIcon : MonoBehaviour {
  public void OnCursorEnter() {
    renderer.material.SetColor("_Color", new Color(0, 1, 0.53f, 1));
    Cursor.main.EnterScreenSpace();
  }

  public void OnCursorExit() {
    renderer.material.SetColor("_Color", new Color(1, 1, 1));
    Cursor.main.ExitScreenSpace();
  }

  public void OnCursorUp() {
    BureauElevatorFix.main.ApplyFix();
  }
}
