/*
 * On a cursor release over this object, asks Marker.main to drop the marker near it, but only when
 * the follower is farther than maxDistance away. A set hint transform gives the exact spot;
 * otherwise, with a renderer, the spot is short of the object on the follower's side; with
 * neither, it is the object's own position.
 */
using UnityEngine;

public class MarkerHint : MonoBehaviour {
    public Transform hint;
    public float minDistance;
    public float maxDistance;
    public bool silent;

    public void OnCursorUpAsButton()
    {
        if (Marker.main) {
            float distance = Vector3.Distance(transform.position, Marker.main.follower.transform.position);

            if (distance > maxDistance) {
                if (hint) {
                    Marker.main.Drop(hint.position, silent);
                }
                else if (renderer) {
                    // Steps back toward the follower by the unit direction scaled per axis by the
                    // bounds extents, then minDistance more: follower straight along -x, extents.x
                    // 1 and minDistance 0.5 puts the drop 1.5 units short of the center.
                    Vector3 direction = (transform.position - Marker.main.follower.transform.position).normalized;
                    Vector3 offset = direction*minDistance;

                    Bounds bounds;

                    if (renderer)
                        bounds = renderer.bounds;
                    else
                        bounds = collider.bounds;

                    direction.x *= bounds.extents.x;
                    direction.y *= bounds.extents.y;
                    direction.z *= bounds.extents.z;

                    Marker.main.Drop(transform.position - direction - offset , silent);
                }
                else {
                    Marker.main.Drop(transform.position, silent);
                }
            }
        }
    }
}
