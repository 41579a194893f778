/*
 * Drags the marker to the cursor, holding it at the height of the Player-tagged object when one
 * exists.
 */
using UnityEngine;

public class BureauMarkerTrigger : MarkerTrigger {
  protected GameObject player;
  
  public void Start() {
    player = GameObject.FindWithTag("Player");
  }

  public override void OnCursorDrag() {
    Vector3 next = Cursor.main.position;

    if (player) {
      next.y = player.transform.position.y;
    }

    Marker.main.Move(next);
  }
}
