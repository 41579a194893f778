/*
 * Highlights a notes icon green while the cursor is over it and switches the cursor to screen
 * space; a click opens the notes in the pause menu.
 */
using UnityEngine;

public class OverworldNotesIcon : MonoBehaviour 
{
    public void OnCursorEnter()
    {
        renderer.material.SetColor("_Color", new Color(0,1,0.53f,1));
        Cursor.main.EnterScreenSpace();
    }

    public void OnCursorExit()
    {
        renderer.material.SetColor("_Color", new Color(1,1,1));
        Cursor.main.ExitScreenSpace();
    }

    public void OnCursorUpAsButton()
    {
        PauseMenu.main.ShowNotes();
    }
}
