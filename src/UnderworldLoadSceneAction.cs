/*
 * When ready, kills reverb, fires "underworld-load-scene", stores the location and saves, then
 * travels to the destination scene after a TimeUtils.Delay of 1, so the save happens before travel
 * starts.
 */
using UnityEngine;

public class UnderworldLoadSceneAction : ActorAction
{
  public string destinationSceneName;
  public bool showTitles = true;
  public bool incrementSceneNumber = true;
  public bool saveSceneName = true;
  
  public override void OnActionReady()
  {
    UnderworldSounds.main.KillReverb();
    
    EventManager.TriggerEvent ("underworld-load-scene");
    // The stored location is this GameObject's name, so renaming the object changes it.
    GameStateManager.main.SetGameVar ("underworld-location", this.gameObject.name, true);
    GameStateManager.main.Save();
    
    StartCoroutine (TimeUtils.Delay (() => {
      SceneChangeManager.main.TravelToScene (this.destinationSceneName, this.incrementSceneNumber, this.showTitles, this.saveSceneName);
    }, 1f));
  }
}
