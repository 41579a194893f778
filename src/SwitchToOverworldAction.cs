/// <summary>
/// When ready, fires "leaving-area", sets the optional leaving flag to "true", stores the overworld
/// location name in game state, then loads the overworld.
/// </summary>
public class SwitchToOverworldAction : ActorAction
{
  public string currentOverworldLocationName;
  public string leavingAreaFlagName = string.Empty;
  
  public override void OnActionReady()
  {
    EventManager.TriggerEvent ("leaving-area");

    if (this.leavingAreaFlagName != string.Empty)
      GameStateManager.main.SetGameVar (this.leavingAreaFlagName, "true", true);

    GameStateManager.main.SetGameVar ("overworld-location", this.currentOverworldLocationName, true);
    SceneChangeManager.main.LoadOverworld();
  }
}
