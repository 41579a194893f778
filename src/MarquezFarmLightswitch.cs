/*
 * On use, sets the lightswitch flag and runs the farm's lightswitch clip at 0.2 speed. It then
 * removes this action and disables its collider so it happens once, starts the conversation and
 * puts the cursor in screen space.
 */
using UnityEngine;

public class MarquezFarmLightswitch : ActorAction
{
    public TextAsset conversationFile;
    public Transform conversationPosition;
    
    public override void OnActionReady()
    {
        GameStateManager.main.SetGameVar("marquez-farm-lightswitch", "true");
        MarquezFarm.main.animation["MarquezFarmLightswitch"].speed = 2f/10f;
        actor.modal.RemoveAction(action);
        collider.enabled = false;
        Release();
        DialogManager.LoadAndStartConversation(conversationFile,
            conversationPosition.position, 0, false, false);
        Cursor.main.EnterScreenSpace();
    }
}
