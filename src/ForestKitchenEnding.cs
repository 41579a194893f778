/*
 * Waits until both the hypnosis and the doctor scenes have finished, in either order, then records
 * "act-two-finished", saves and loads the end screen.
 */
using UnityEngine;

public class ForestKitchenEnding : MonoBehaviour
{
	private bool hypnotizeComplete;
	private bool doctorComplete;
	private bool doingEnding;
	
	private void Start()
	{
		EventManager.TriggerEvent("disable-save");
		EventManager.AddEventListener("hypnotize-complete", () => hypnotizeComplete = true);
		EventManager.AddEventListener("doctor-complete", () => doctorComplete = true);
	}
	
	private void Update()
	{
		if(!doingEnding && hypnotizeComplete && doctorComplete)
		{
			GameStateManager.main.SetGameVar("act-two-finished", "true");
			GameStateManager.main.Save();
			
			// Set before loading so later frames never start the ending again.
			doingEnding = true;
			SceneChangeManager.main.LoadEndScreen();
		}
	}
}
