/*
 * Shows an overworld location icon and its child indicators only once the location counts as
 * discovered. The Start coroutine rechecks the game conditions every two seconds. Entering the
 * trigger as the player can also discover it directly and record that in the game state. Nothing
 * sets discovered back to false.
 */
using UnityEngine;

public class OverworldDiscoverableLocationIcon : MonoBehaviour
{
    public Actor triggeredActor;
    public string discoverableCondition = string.Empty;
    public string discoveredCondition = string.Empty;
    
    private bool discovered;

    private System.Collections.IEnumerator Start()
    {
        while (true) {
            // An empty condition name counts as satisfied.
            if (discoverableCondition == string.Empty || GameStateManager.main.CheckCondition(discoverableCondition)) {
                if (discoveredCondition == string.Empty || GameStateManager.main.CheckCondition(discoveredCondition)) {
                    discovered = true;   
                }         
            }
            ShowOrHide();
            yield return new WaitForSeconds(2f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && discovered == false) {
            if (discoverableCondition == string.Empty || GameStateManager.main.CheckCondition(discoverableCondition)) {
                discovered = true;
                GameStateManager.main.SetGameVar(discoveredCondition, "true");
                ShowOrHide();
            }
        }
        // Forwarded for every collider, whether or not it is the player and whether or not
        // discovery happened.
        triggeredActor.OnTriggerEnter(other);
    }

    private void ShowOrHide()
    {
        renderer.enabled = discovered;
        foreach (Transform overworldIndicator in transform) {
            overworldIndicator.gameObject.renderer.enabled = discovered;
        }
    }
}
