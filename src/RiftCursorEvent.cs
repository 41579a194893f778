/*
 * Pairs a collider with a message string; the constructor only stores both.
 */
using UnityEngine;

public class RiftCursorEvent {

    public Collider collider;
    public string message;

    public RiftCursorEvent(Collider c, string m) {
        collider = c;
        message = m;
    }
}
