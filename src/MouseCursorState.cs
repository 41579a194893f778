/// <summary>
/// Which pointer shows: none, the system's, or the game's own Cursor.
/// </summary>
public enum MouseCursorState {
	Hide,
	SystemCursor,
	GameCursor
}
