/*
 * While the cursor hovers over this object, the main cursor moves with the object's on-screen
 * motion, frame by frame.
 */
using UnityEngine;

public class ElkhornMineRemainsBridge : MonoBehaviour {

	protected bool haveCursor;
	protected Vector3 lastPosition = Vector3.zero;

	public void Update () {
		if ( haveCursor ) {
			Vector3 mp = Camera.main.WorldToViewportPoint( transform.position );
			Cursor.main.screenPosition += ( mp - lastPosition );			
			lastPosition = mp;
		}
	}

	public void OnCursorEnter () {
		if ( Cursor.main ) {
			haveCursor = true;
			Cursor.main.EnterScreenSpace();
			// Seeding the last position here means the first Update adds only movement made after
			// entering, not a jump.
			lastPosition = Camera.main.WorldToViewportPoint( transform.position );
		}
	}

	public void OnCursorExit () {
		if ( Cursor.main ) {
			haveCursor = false;
			Cursor.main.ExitScreenSpace();
		}
	}

}
