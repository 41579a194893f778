/*
 * Picks a conversation file when ready and starts it through DialogManager, releasing on the
 * "end-conversation" event. A fixed conversation takes priority; otherwise the first conditional
 * entry whose condition holds is used, or the first entry under debugIgnoreConditions. IsActive
 * mirrors this choice, so the action is listed only when a conversation would be found.
 */
using System.Linq;
using UnityEngine;

public class DialogAction : ActorAction
{
  public TextAsset conversation;
  public System.Collections.Generic.List<ConditionalConversation> conditionalConversationList;
  public Transform dialogPosition;
  public bool positionDialogInScreenSpace = false;
  public bool hideArrow = false;
  public int dialogLineCount;
  public bool oneTimeOnly;

  public void Start()
  {
    // Every DialogAction listens; Release ignores the event unless this is the actor's active
    // action and not already releasing.
    EventManager.AddEventListener ("end-conversation", () => {
      Release();
    }, false);
  }
  
  public override void OnActionReady()
  {
    TextAsset conversationFile;

    if (this.conversation != null)
        conversationFile = this.conversation;
    else if (this.conditionalConversationList != null && this.conditionalConversationList.Count > 0)
    {
      // First() throws when no entry matches; IsActive lists the action only when one does.
      if (this.debugIgnoreConditions)
        conversationFile = this.conditionalConversationList[0].conversationFile;
      else
        conversationFile = this.conditionalConversationList.Where (n => GameStateManager.main.CheckCondition (n.condition, true)).First().conversationFile;
    }
    else
      throw new System.Exception ("No conversation file provided for " + base.gameObject);

    // World-space anchor: dialogPosition if set, else the modal's position, raised 0.25 when used
    // below.
    Vector3 defaultPosition = this.dialogPosition ? this.dialogPosition.position : this.actor.modal.transform.position;

    if (this.positionDialogInScreenSpace) {
      // In screen space the dialogPosition position is passed as is, or (0.5, 0.5) without one.
      if (this.dialogPosition != null)
        DialogManager.LoadAndStartConversation(conversationFile, dialogPosition.position, this.dialogLineCount, true, this.hideArrow);
      else
        DialogManager.LoadAndStartConversation(conversationFile, new Vector3(0.5f, 0.5f, 0f), this.dialogLineCount, true, this.hideArrow);
    } else
      DialogManager.LoadAndStartConversation (conversationFile, defaultPosition + Vector3.up * 0.25f, this.dialogLineCount, false, this.hideArrow);

    // Paired with ExitScreenSpace in OnActionEnd.
    Cursor.main.EnterScreenSpace();

    // Hides this actor's modal from then on via suppress.
    if (oneTimeOnly)
      this.actor.suppress = true;
  }

  public override void OnActionEnd()
  {
    Cursor.main.ExitScreenSpace();
  }

  public override bool IsActive
  {
    get {
      if (this.conversation != null)
        return base.IsActive;
      else if (this.debugIgnoreConditions && this.conditionalConversationList != null && this.conditionalConversationList.Count > 0)
        return base.IsActive;

      ConditionalConversation c = null;
      if (this.conditionalConversationList != null && this.conditionalConversationList.Count > 0)
        c = this.conditionalConversationList.Where (n => GameStateManager.main.CheckCondition (n.condition, true)).FirstOrDefault ();

      return base.IsActive && c != null;
    }
  }

}
