/*
 * When ready, fires "overworld-load-scene", saves game state, then travels to the destination
 * scene with the configured numbering, title and save-name flags.
 */
using UnityEngine;

public class OverworldLoadSceneAction : ActorAction
{
  public string destinationSceneName;
  public bool showTitles = true;
  public bool incrementSceneNumber = true;
  public bool saveSceneName = true;
  
  public override void OnActionReady()
  {
    EventManager.TriggerEvent ("overworld-load-scene");
    GameStateManager.main.Save();
    SceneChangeManager.main.TravelToScene (destinationSceneName, incrementSceneNumber, showTitles, saveSceneName);
  }
}
