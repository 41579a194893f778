/*
 * Clickable world-space control that opens or closes the umbrella. Enabling or disabling the
 * component shows or hides its renderer and GUITrigger together, and named events turn it off for
 * conversations or on demand.
 */
using UnityEngine;
using System;

public class MuseumUmbrellaAction : MonoBehaviour
{
    public MuseumCharacterUmbrella umbrella;
    [HideInInspector]
    public bool rendererEnabled;
    
	public void Start()
	{
	    // Saves the enabled state before a conversation so end-conversation can restore it; an
	    // umbrella-disable or umbrella-enable arriving mid-conversation is overwritten by that
	    // restore.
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
	
    public void OnEnable()
    {
        renderer.enabled = true;
        GetComponent<GUITrigger>().enabled = true;
    }
    
    public void OnDisable()
    {
        renderer.enabled = false;
        GetComponent<GUITrigger>().enabled = false;
    }
    
    public void OnCursorEnter()
    {
        renderer.material.SetColor("_Color", new Color(0f, 1.0f, 0.53f, 1f));
		Cursor.main.EnterScreenSpace();
	}

    public void OnCursorExit()
    {
        renderer.material.SetColor("_Color", new Color(1f, 1f, 1f));
		Cursor.main.ExitScreenSpace();
	}
    
    /// <summary>
    /// Toggles based on the umbrella's current state, fires the matching event and records the new
    /// state as the string game variable "museum-umbrella-is-open".
    /// </summary>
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
