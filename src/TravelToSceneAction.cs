/*
 * Travels to the destination scene when ready with the numbering, title and save-name flags,
 * without saving or firing events first.
 */
using UnityEngine;

public class TravelToSceneAction : ActorAction
{
  public string destinationSceneName;
  public bool showTitles = true;
  public bool incrementSceneNumber = true;
  public bool saveSceneName = true;

  public override void OnActionReady ()
  {
    SceneChangeManager.main.TravelToScene (this.destinationSceneName, this.incrementSceneNumber, this.showTitles, this.saveSceneName);
  }
}
