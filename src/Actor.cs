/*
 * Each Actor creates an action modal on Awake and fills it with the sibling ActorAction components
 * whose IsActive is true. Entering or leaving the Player trigger decides whether the modal may
 * show. A choice from OnModalAction or Trigger is held as pending and acted on in the next Update,
 * which locks the matching action and makes this the static current actor. The static dirty flag
 * is raised in FixedUpdate from the per-instance fixedDirty, read by every Actor's Update to
 * rebuild actions, and cleared in LateUpdate. The action calls Release to unlock and rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActorLabel
{
  public string condition;
  public string text;
}

public class Actor : MonoBehaviour
{
  /// <summary>
  /// Actor whose action is locked; while it is set, Update hides every actor's modal, this one's
  /// included.
  /// </summary>
  public static Actor current;
  public static bool suppressAll;
  /// <summary>
  /// Shared rebuild flag; it lasts from a FixedUpdate until that frame's LateUpdate, so every
  /// actor's Update sees it once.
  /// </summary>
  public static bool dirty;

  public GameObject modalPrefab;
  public bool modalPlacementOverride;
  public ModalPlacement modalPlacement;
  public List< ActorLabel > labels;
  public Transform follow;
  public Renderer bounds;
  public bool lockOrigin;
  /// <summary>
  /// Copied to every Primitive under the modal in Awake; -1 has all bits set.
  /// </summary>
  public int mask = -1;

  [HideInInspector] public ActionModal modal;
  [HideInInspector] public ActorAction activeAction;
  [HideInInspector] public bool havePlayer;
  [HideInInspector] public bool haveMarker;
  [HideInInspector] public bool modalEnabled;
  [HideInInspector] public bool suppress;

  protected bool pendingAction;
  protected string pendingActionName;
  protected bool fixedDirty;
  protected bool forceTrigger;

  public void Awake()
  {
    GameObject prefab;

    if (this.modalPrefab != null)
      prefab = (GameObject) Instantiate (this.modalPrefab);
    else
      prefab = (GameObject) Instantiate (Resources.Load ("ActionModal", typeof(GameObject)));

    prefab.name = "ActionModal";
    // Parenting makes the modal move with the actor unless lockOrigin has the modal track follow
    // directly.
    prefab.transform.parent = this.transform;
    prefab.transform.position = this.transform.position;

    this.modal = prefab.GetComponent< ActionModal > ();
    
    foreach (Primitive p in prefab.GetComponentsInChildren<Primitive>())
    {
      p.mask = this.mask;
    }
  }

  public void Start()
  {
    this.SetActions();
  }

  public void Update()
  {
    Vector3 offset = Vector3.zero;

    // follow this.follow
    if (this.follow)
    {
      // With lockOrigin only the modal tracks follow and the actor stays put; otherwise the actor
      // moves and carries its child modal.
      if (this.lockOrigin)
        this.modal.transform.position = this.follow.position;
      else
        this.transform.position = this.follow.position;
    }

    if ( dirty ) {
      // set available actions
      this.SetActions ();
        
      // After a rebuild the modal reopens only if the player is inside, no action runs, and at
      // least one action was listed.
      if (this.havePlayer && this.activeAction == null)
      {
        if (this.modal.icons.Count > 0)
          this.modalEnabled = true;
      }
    }

    if (this.modalPlacementOverride)
    {
      this.modal.autoPlacement = false;
      this.modal.placement = this.modalPlacement;
    }

    if (this.bounds)
    {
      // Puts the modal just outside the renderer bounds on the placement side, e.g. Above with a
      // world-up camera gives offset (0, extents.y+0.25, 0) from the center; other placements
      // leave it at the center.
      switch (modal.placement)
      {
        case ModalPlacement.Above:
          offset = Vector3.up;
          break;
        case ModalPlacement.Below:
          offset = -Vector3.up;
          break;
        case ModalPlacement.Right:
          offset = Vector3.right;
          break;
        case ModalPlacement.Left:
          offset = -Vector3.right;
          break;
      }

      offset = Camera.main.transform.TransformDirection (offset);
      Bounds b = bounds.bounds;
      offset.x *= b.extents.x + 0.25f;
      offset.y *= b.extents.y + 0.25f;
      offset.z *= b.extents.z + 0.25f;
      modal.transform.position = b.center + offset;
    }

    this.modal.text = this.GetLabelText();

    // activate any pending actions
    if (this.pendingAction)
    {
      // Trigger's force lets an action run without the player in range; a modal choice needs
      // havePlayer. The first component with a matching name is used.
      if (this.havePlayer || this.forceTrigger) {
        foreach ( ActorAction a in  GetComponents<ActorAction>())
        {
          if (a.action == this.pendingActionName) {
            EventManager.TriggerEvent ("actor-lock");
            this.modalEnabled = false;
            this.activeAction = a;
            this.activeAction.enabled = true;
            this.activeAction.Lock ();
            Actor.current = this;
            SendMessage ("OnActionLock", this.activeAction.action, SendMessageOptions.DontRequireReceiver);
            break;
          }
        }
      }
    }

    // Suppression wins; with no current actor the modal follows modalEnabled; any current actor
    // hides it.
    if (Actor.suppressAll || this.suppress)
      this.modal.visible = false;
    else if (Actor.current == null)
    {
      if (this.modalEnabled && !this.modal.visible)
        this.modal.visible = true;
      else if (!this.modalEnabled && this.modal.visible)
        this.modal.visible = false;
    }
    else
      this.modal.visible = false;

    // A pending action lasts one Update, and so does Trigger's force; if it could not run it is
    // dropped.
    this.pendingAction = false;
    this.pendingActionName = null;
    this.forceTrigger = false;
  }

  public void LateUpdate()
  {
   Actor.dirty = false;
  }

  public void FixedUpdate()
  {
    // Reset each physics step and set again by OnTriggerStay while a Marker-tagged collider
    // overlaps, so it tracks the current overlap.
    this.haveMarker = false;

    if (this.fixedDirty)
    {
      this.fixedDirty = false;
      Actor.dirty = true;
    }
  }

  public void SetDirty()
  {
    // Deferred: the shared flag is raised only at the next FixedUpdate.
    this.fixedDirty = true;
  }

  public void Trigger(string a)
  {
    this.pendingAction = true;
    this.pendingActionName = a;
    this.forceTrigger = true;
  }

  /// <summary>
  /// Undoes a lock: notify, disable the action, clear current if it is this actor, rebuild, reopen
  /// the modal, then schedule a shared rebuild.
  /// </summary>
  public void Release()
  {
    // called by child actions when its time to release
    if (this.activeAction)
    {
      SendMessage ("OnActionRelease", this.activeAction.action, SendMessageOptions.DontRequireReceiver);
      this.activeAction.enabled = false;
      this.activeAction = null;
      if (Actor.current == this)
        Actor.current = null;
      this.SetActions();
      
      if (this.havePlayer && !this.modalEnabled)
      {
        if (this.modal.icons.Count > 0)
          this.modalEnabled = true;
      }
      
      // Makes every actor rebuild its actions after the next FixedUpdate.
      this.fixedDirty = true;

      EventManager.TriggerEvent ("actor-release");
    }
  }

  public void OnTriggerStay( Collider other )
  {
    if (this.enabled && other.tag == "Marker")
      this.haveMarker = true;
  }

  public void OnTriggerEnter( Collider other )
  {
    if (this.enabled == true && other.tag == "Player")
    {
      // Rebuild first so the icon count checked below is current.
      SetActions();

      this.havePlayer = true;
      if (this.activeAction == null)
      {
        if (this.modal.icons.Count > 0)
          this.modalEnabled = true;
      }
    }
  }

  public void OnTriggerExit( Collider other )
  {
    if (this.enabled == true && other.tag == "Player")
    {
      this.havePlayer = false;
      // While an action runs, modalEnabled is left as the lock set it.
      if (this.activeAction == null)
      {
        this.modalEnabled = false;
      }
    }
  }

  public void OnModalAction( string a )
  {
    this.pendingAction = true;
    this.pendingActionName = a;
  }

  public void SetActions()
  {
    // Components whose IsActive is false are neither listed nor disabled; listed ones are disabled
    // only when nothing is locked, so their Update waits until a lock enables them.
    this.modal.ClearActions ();

    foreach ( ActorAction a in GetComponents<ActorAction>() )
    {
      if (a.IsActive) {
        // by default, turn all action components off
        // unless blocked by another action
        if (!this.activeAction)
          a.enabled = false;

        this.modal.AddAction (a.action, a.icon, this.gameObject);
      }
    }
  }

  public string GetLabelText()
  {
    // First matching label wins, so list order matters; no match gives an empty string.
    foreach (ActorLabel l in this.labels)
    {
      if (l.condition == string.Empty || GameStateManager.main.CheckCondition (l.condition))
      {
        return TextUtils.InterpolateGameVariables( l.text );
      }
    }

    return string.Empty;
  }

  public ActorAction Find (string name)
  {
    // Returns the first action whose name equals name, or null.
    foreach ( ActorAction a in GetComponents<ActorAction>())
    {
      if (a.action == name) 
        return a;
    }

    return null;
  }

}
