/*
 * Lets a press, drag and release on this object reposition Marker.main. A press lifts the marker,
 * and dragging moves its destination to the cursor, flattened onto plane when one is set. Release
 * leaves cursor screen space and drops the marker, silently if silent is set.
 */
using UnityEngine;

public class MarkerTrigger : MonoBehaviour {
    public bool silent;
    public Transform plane;

    protected bool cursorActive;
    protected float cursorTimeout;

    public virtual void OnCursorDrag ()
    {
        Vector3 position;

        if (plane != null) {
            // Projects the cursor onto the plane: it is pushed back along the normal by its signed
            // distance, whichever side it is on.
            Plane p = new Plane(plane.forward, plane.position);

            float distance = p.GetDistanceToPoint(Cursor.main.position);

            position = Cursor.main.position - plane.forward * distance;
        } 
        else {
            position = Cursor.main.position;
        }

        Marker.main.Move(position);
    }

    public virtual void OnCursorDown()
    {
        cursorActive = true;
        cursorTimeout = 0.5f;

        Marker.main.Lift();
    }

    public virtual void OnCursorUp()
    {
        cursorActive = false;

        Cursor.main.ExitScreenSpace();

        Marker.main.Drop(silent);
    }

    public virtual void Update()
    {
        if (cursorActive && !Cursor.main.screenSpace) {
            // Half a second after the press, if the cursor is still outside screen space, it is
            // sent there; MoveTowards stops exactly at zero, so the equality test is reached.
            cursorTimeout = Mathf.MoveTowards(cursorTimeout, 0f, Time.deltaTime);

            if (cursorTimeout == 0f)
                Cursor.main.EnterScreenSpace();
        }
    }
}
