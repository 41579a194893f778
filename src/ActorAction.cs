/*
 * Base for actions an Actor lists and locks. Lock starts two readiness tracks at once: the player
 * track moves or turns the player through the Marker, and the camera track is the OnLock coroutine
 * waiting out a blend or minDuration. Update, running while the Actor keeps the component enabled,
 * polls Dispatch, which calls OnActionReady once both tracks are ready. Release runs OnRelease,
 * which blends back, unlocks the marker, calls OnActionEnd, releases the actor and fires the
 * release event. Subclasses override the four On hooks.
 */
using UnityEngine;
using System.Collections;

public abstract class ActorAction : MonoBehaviour
{
  public string action;
  public string condition;
  public GameObject icon;
  public Transform playerPosition;
  public bool movePlayer = true;
  public bool moveInFront = true;
  public float minPlayerDistance = 0.5f;
  public CameraControl cameraControl;
  public bool cameraAsync = true;
  public bool autoBlend = true;
  public float blendDuration;
  public float minDuration = 1.0f;
  public string lockEvent;
  public string releaseEvent;
  public bool debugIgnoreConditions;

  [HideInInspector]
  public Actor actor;
  
  protected bool movingPlayer;
  protected bool playerReady;
  protected bool cameraReady;
  protected bool releasing;
  
  public virtual void Dispatch()
  {
    // Both flags are cleared after the call, so OnActionReady fires once per lock.
    if (this.cameraReady && this.playerReady)
    {
      this.OnActionReady();
      this.cameraReady = false;
      this.playerReady = false;
    }
  }
  
  public virtual void Lock()
  {
    // flag event
    if (this.lockEvent.Length > 0)
      EventManager.TriggerEvent (this.lockEvent);

    // make sure we have an actor
    if (this.actor == null)
      this.actor = GetComponent<Actor>();
    
    // reset lock / release state
    this.cameraReady = false;
    this.playerReady = false;
    this.releasing = false;
    
    if (Marker.main != null)
      Marker.main.Stop();

    // move the player to the marker
    if (this.movePlayer) {
      // Walking needs moveInFront and a playerPosition; otherwise the player is only turned, and
      // with movePlayer off the player track is done at once.
      if (this.moveInFront && this.playerPosition != null)
        this.MovePlayerToActor();
      else
        this.TurnPlayerToActor();
    }
    else
      this.playerReady = true;

    if (Marker.main != null)
      Marker.main.Lock();
    
    // OnActionStart runs after the coroutine has started its blend but before either track is
    // ready.
    StartCoroutine (OnLock());
    this.OnActionStart();
  }
  
  /// <summary>
  /// Ignored unless this is the actor's active action and not yet releasing, so repeated or
  /// foreign calls do nothing.
  /// </summary>
  public virtual void Release()
  {
    if (this.actor && this.actor.activeAction == this && !this.releasing)
    {
      // Clearing the flags stops Dispatch from firing OnActionReady during release.
      this.releasing = true;
      this.cameraReady = false;
      this.playerReady = false;
      
      StartCoroutine (OnRelease());
    }
  }

  public virtual IEnumerator OnLock()
  {
    if (this.cameraControl)
    {
      float duration;

      // Blend weight 1 on lock and 0 on release; autoBlend uses the duration the rig returns,
      // otherwise blendDuration is passed and waited.
      if (this.autoBlend)
        duration = CameraRig.main.Blend (this.cameraControl.name, 1f);
      else
      {
        CameraRig.main.Blend (this.cameraControl.name, 1f, this.blendDuration);
        duration = this.blendDuration;
      }

      // With cameraAsync the camera counts as ready after minDuration even if the blend is still
      // running.
      if (!this.cameraAsync)
        yield return new WaitForSeconds (duration);
      else
        yield return new WaitForSeconds (this.minDuration);
    }
    else
      yield return new WaitForSeconds (this.minDuration);


    this.cameraReady = true;
  }

  public virtual IEnumerator OnRelease()
  {
    if (this.cameraControl)
    {
      float duration;
      
      if (this.autoBlend)
        duration = CameraRig.main.Blend (this.cameraControl.name, 0f);
      else
      {
        CameraRig.main.Blend (this.cameraControl.name, 0f, this.blendDuration);
        duration = this.blendDuration;
      }
      
      if (!this.cameraAsync)
        yield return new WaitForSeconds (duration);
      else
        yield return new WaitForSeconds (this.minDuration);
    }
    else
      yield return new WaitForSeconds (this.minDuration);


    // Order on release: marker unlock, OnActionEnd, actor.Release, which disables this component
    // and clears activeAction, release event, then OnActionRelease.
    if (Marker.main != null)
      Marker.main.Unlock (false);
    
    this.OnActionEnd();

    if (this.actor != null)
      this.actor.Release();

    if (this.releaseEvent.Length > 0)
      EventManager.TriggerEvent (this.releaseEvent);
    this.OnActionRelease();
  }

  public virtual void TurnPlayerToActor()
  {
    if (Marker.main != null)
    {
      NavMeshAgent n = Marker.main.follower;
      Vector3 p = this.playerPosition != null ? this.playerPosition.position : this.transform.position;
      
      // The marker is dropped one unit from the player toward the target when no marker overlaps
      // the actor or the target lies more than 90 degrees from the player's facing; either way the
      // player counts as ready at once.
      if (actor.haveMarker == false || Vector3.Angle( p - n.transform.position, n.transform.forward) > 90f)
        Marker.main.Drop (n.transform.position + (p - n.transform.position).normalized, true, false);
    }
    
    this.playerReady = true;
  }

  public virtual void MovePlayerToActor()
  {
    if (Marker.main != null)
    {
      if (this.playerPosition)
      {
        NavMeshAgent n = Marker.main.follower;
        float distance = Vector3.Distance (n.transform.position, this.playerPosition.position);
        float angle = Vector3.Angle (n.transform.forward, this.playerPosition.forward);

        // E.g. distance 0.5 and angle 120 only turns; distance 2, or angle exactly 90, walks;
        // distance 0.5 and angle 45 is ready at once.
        if (distance < 1f && angle > 90f)
          this.TurnPlayerToActor();
        else if (distance >= 1f || angle >= 90f)
        {
          this.movingPlayer = true;
          Vector3 dir = (this.playerPosition.position - n.transform.position).normalized;
          
          if (this.moveInFront)
            Marker.main.Drop (this.playerPosition.position - this.playerPosition.forward + dir, true, false);
          else
            Marker.main.Drop (this.playerPosition.position, true, false);
        }
        else
          this.playerReady = true;
        
      }
    }
    else
      this.playerReady = true;
  }

  public virtual void Update()
  {
    if (this.movingPlayer)
    {
      NavMeshAgent n = Marker.main.follower;

      // just assume were there when we're close enough, instead of
      // trying to figure out when the actor stops moving
      if (n.remainingDistance < this.minPlayerDistance)
      {
        this.movingPlayer = false;

        Marker.main.Drop (this.playerPosition.position, true, true);

        this.playerReady = true;
        this.Dispatch ();
      }
    }

    // Polled every frame, so the camera track completes here.
    this.Dispatch();
  }

  public virtual void OnActionStart()
  {
  }
  
  public virtual void OnActionReady()
  {
  }
  
  public virtual void OnActionEnd()
  {
  }
  
  public virtual void OnActionRelease()
  {
  }

  public virtual bool IsActive
  {
    get {
      // debugIgnoreConditions bypasses the condition check.
      return this.debugIgnoreConditions || GameStateManager.main.CheckCondition (this.condition, true);
    }
  }
}
