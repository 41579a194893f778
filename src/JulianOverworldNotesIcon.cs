/*
 * Acts as a clickable notes button. Each LateUpdate it tests the cursor against a box around its
 * position, highlights on hover, and opens the pause menu's notes on release. Conversations
 * disable it and restore its previous enabled state afterwards.
 */
using UnityEngine;

public class JulianOverworldNotesIcon : MonoBehaviour
{
	public Vector2 triggerExtents;
	
	[HideInInspector]
	public bool rendererEnabled;
	
	public void Start()
	{
		EventManager.AddEventListener("start-conversation", delegate() { rendererEnabled = enabled; this.enabled = false; }, false);
		EventManager.AddEventListener("end-conversation", delegate() { this.enabled = rendererEnabled; }, false);
	}
	
	public void LateUpdate()
	{
		// Camera pixel sizes are floats, so this is a real ratio, for example 1080 / 1920 =
		// 0.5625, which narrows the box horizontally.
		float aspect = Camera.main.pixelHeight / Camera.main.pixelWidth;
		
		Vector2 extents = new Vector2(triggerExtents.x * aspect, triggerExtents.y);
		Rect r = new Rect(transform.position.x - extents.x / 2, transform.position.y - extents.y / 2, extents.x, extents.y);
		bool isOver = r.Contains(Cursor.main.screenPosition);
		
		if(isOver && !PauseMenu.main.isPaused)
		{
			Cursor.main.clickOverride = true;
			OnCursorEnter();
			
			if(InputManager.main.CurrentMouseState.justReleased)
			{
				InputManager.main.UnClickMouse();
				InputManager.main.CurrentMouseState.justReleased = false;
				
				OnCursorUp();
			}
		}
		else
		{
			Cursor.main.clickOverride = false;
			OnCursorExit();
		}
	}
	
	public void OnEnable()
	{
		renderer.enabled = true;
	}
	
	public void OnDisable()
	{
		renderer.enabled = false;
		// Releases the cursor override so a disabled icon does not keep holding it.
		Cursor.main.clickOverride = false;
	}
	
	public void OnCursorEnter()
	{
		renderer.material.SetColor("_Color", new Color(0, 1, 0.53f, 1));
	}
	
	public void OnCursorExit()
	{
		renderer.material.SetColor("_Color", new Color(1, 1, 1));
	}
	
	public void OnCursorUp()
	{
		// Show notes!
		PauseMenu.main.ShowNotes();
		
		Cursor.main.clickOverride = false;
	}
}
