using UnityEngine;

/// <summary>
/// The left mouse button as InputManager saw it this frame, and which pointer shows.
/// </summary>
public class MouseState {
	public bool down;
	public bool justClicked;
	public bool justReleased;

	private MouseCursorState cursorState = MouseCursorState.SystemCursor;

	/// <summary>
	/// Setting it shows the system cursor only for SystemCursor; the game's Cursor shows itself for
	/// GameCursor.
	/// </summary>
	public MouseCursorState CursorState {
		get { return cursorState; }
		set {
			cursorState = value;
			Screen.showCursor = ( value == MouseCursorState.SystemCursor );
		}
	}
}
