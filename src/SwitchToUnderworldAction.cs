/// <summary>
/// When ready, fires "leaving-area", sets the optional leaving flag to "true" and loads the
/// underworld, storing no location.
/// </summary>
public class SwitchToUnderworldAction : ActorAction
{
  public string currentUnderworldLocationName;
  public string leavingAreaFlagName = string.Empty;
  
  public override void OnActionReady ()
  {
    EventManager.TriggerEvent ("leaving-area");

    if (this.leavingAreaFlagName != string.Empty)
      GameStateManager.main.SetGameVar (this.leavingAreaFlagName, "true", true);

    SceneChangeManager.main.LoadUnderworld();
  }
}
