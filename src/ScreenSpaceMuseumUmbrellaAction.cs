/*
 * Screen-space version of the umbrella toggle that does its own hit test instead of using a
 * GUITrigger. Each LateUpdate builds a rectangle around the object's x and y position. While the
 * cursor is inside, it highlights the control and claims the click, and a mouse release toggles
 * the umbrella. Conversation and umbrella enable events work as in MuseumUmbrellaAction.
 */
using UnityEngine;
using System;

public class ScreenSpaceMuseumUmbrellaAction : MonoBehaviour
{
    public MuseumCharacterUmbrella umbrella;
    public Vector2 triggerExtents;
    [HideInInspector]
    public bool rendererEnabled;
    
	public void Start()
	{
	    EventManager.AddEventListener("start-conversation", new Action(() => {
	        rendererEnabled = enabled;
	        enabled = false;
	    }));
	    EventManager.AddEventListener("end-conversation", new Action(() => {
	        enabled = rendererEnabled;
	    }));
	    EventManager.AddEventListener("umbrella-disable", new Action(() => {
	        enabled = false;
	    }));
	    EventManager.AddEventListener("umbrella-enable", new Action(() => {
	        enabled = true;
	    }));
	}
	
	public void LateUpdate()
	{
		// The pixel sizes are floats; the width is scaled by height over width so the rectangle
		// keeps its shape on any screen.
		float aspect = Camera.main.pixelHeight / Camera.main.pixelWidth;
		// For example, triggerExtents (0.2, 0.2) on a 1920x1080 camera gives an aspect of 0.5625
		// and a rectangle 0.1125 wide and 0.2 tall.
		Vector2 extents = new Vector2(triggerExtents.x * aspect, triggerExtents.y);
		// Centred on the transform, so the corner sits half the extents below and to the left.
		Rect rect = new Rect(transform.position.x - extents.x / 2, transform.position.y - extents.y / 2, extents.x, extents.y);
		bool over = rect.Contains(Cursor.main.screenPosition);
	 
	    // Runs every frame, so the colour and clickOverride are rewritten each frame rather than
	    // only on change.
	    if (over) {
	        Cursor.main.clickOverride = true;
	        OnCursorEnter();
	        
	        if (InputManager.main.CurrentMouseState.justReleased) {
	            InputManager.main.UnClickMouse();
	            OnCursorUp();
	        }
	    }
	    else {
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
        // LateUpdate stops running while disabled, so the override is cleared here to avoid
        // leaving the cursor claimed.
        Cursor.main.clickOverride = false;
    }
    
    public void OnCursorEnter()
    {
        renderer.material.SetColor("_Color", new Color(0f, 1.0f, 0.53f, 1f));
    }

    public void OnCursorExit()
    {
        renderer.material.SetColor("_Color", new Color(1f, 1f, 1f));
    }
    
    public void OnCursorUp()
    {
		if (umbrella.umbrellaEnabled) {
			EventManager.TriggerEvent("umbrella-close");
            GameStateManager.main.SetGameVar("museum-umbrella-is-open", "false");
        }
		else {
			EventManager.TriggerEvent("umbrella-open");
            GameStateManager.main.SetGameVar("museum-umbrella-is-open", "true");
        }
    }
}
