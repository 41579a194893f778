/*
 * Moves the player's party between floors on the bureau elevator by reacting to elevator events.
 * Calling queues every party member of the marker's follower as a passenger with
 * BureauElevator.main. Opening while the follower is on the elevator's floor sets elevatorWaiting,
 * boarding locks the marker and collects the passengers, the selection dialog picks targetFloor,
 * and committing deposits them there. Update reads the flags passengersQueued, elevatorWaiting and
 * passengersBoarded every frame to show or hide the call and ride actors. Closing before boarding
 * drops the queue; Reset clears the flags after arrival, while HardReset also returns everything
 * to the ground floor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BureauElevatorInteraction : MonoBehaviour {
  public Actor callActor;
  public Actor rideActor;

  public TextAsset selectionDialog;
  public Transform selectionDialogPosition;

  public Transform cameraTransform;
  public Transform workaroundDepositTransform;

  [HideInInspector]
  public List<BureauElevatorPassenger> passengers;
  [HideInInspector]
  public bool passengersQueued;
  [HideInInspector]
  public bool elevatorWaiting;
  [HideInInspector]
  public bool passengersBoarded;
  [HideInInspector]
  public int passengersDeposited = 0;

  [HideInInspector]
  public int targetFloor;

  /// <summary>
  /// Tracks whether the last selected floor was above Ground, so go-inside and go-outside fire only
  /// when that changes.
  /// </summary>
  private bool isInside;

  /// <summary>
  /// True only when the elevator's own target floor equals this targetFloor and that floor's door
  /// is open.
  /// </summary>
  public bool isDoorOpen {
    get {
      return (BureauElevator.main.targetFloor == targetFloor) &&
        BureauElevator.main.floors[BureauElevator.main.targetFloor].isDoorOpen;
    }
  }

  public void Start() {
    EventManager.AddEventListener("elevator-call-up", OnCallUp);
    EventManager.AddEventListener("elevator-call-down", OnCallDown);
    EventManager.AddEventListener("elevator-open", OnOpen);
    EventManager.AddEventListener("elevator-close", OnClose);
    EventManager.AddEventListener("elevator-board", OnBoard);
    EventManager.AddEventListener("elevator-lock", OnLock);
    EventManager.AddEventListener("elevator-select", OnSelect);
    EventManager.AddEventListener("elevator-select-ground", OnSelectGround);
    EventManager.AddEventListener("elevator-select-one", OnSelectOne);
    EventManager.AddEventListener("elevator-select-two", OnSelectTwo);
    EventManager.AddEventListener("elevator-select-three", OnSelectThree);
    EventManager.AddEventListener("elevator-select-four", OnSelectFour);
    EventManager.AddEventListener("elevator-select-five", OnSelectFive);
    EventManager.AddEventListener("elevator-select-commit", OnSelectCommit);

    rideActor.suppress = true;
    SetCallActions();
    SetNavTargeting();

    // Deactivating here does not end Start, so the activation and reset listeners below are still
    // registered and can bring the object back.
    if (!GameStateManager.main.CheckCondition("bureau-elevator-active")) {
      gameObject.SetActive(false);
    }

    EventManager.AddEventListener(
      "activate-elevator", 
      delegate() { 
        gameObject.SetActive(true);
      }
    );

    EventManager.AddEventListener(
      "elevator-reset", 
      delegate() { 
        HardReset();
      }
    );
  }

  public void Update() {
    // The call actor hides once passengers are queued or the door is open; the ride actor shows
    // only while passengers are queued, the elevator is waiting and nobody has boarded.
    callActor.suppress = passengersQueued || isDoorOpen;
    rideActor.suppress = !passengersQueued || !elevatorWaiting || passengersBoarded;
  }

  /// <summary>
  /// Unlocks the marker locked in OnBoard and clears the ride flags, but keeps targetFloor and the
  /// passenger list.
  /// </summary>
  public void Reset() {
    Marker.main.Unlock(false);

    elevatorWaiting = false;
    passengersQueued = false;
    passengersBoarded = false;
    passengersDeposited = 0;
  }

  public void HardReset() {
    rideActor.suppress = true;
    SetCallActions();
    SetNavTargeting();

    targetFloor = BureauElevatorFloor.Ground;
    Marker.main.Unlock(false);

    elevatorWaiting = false;
    passengersQueued = false;
    passengersBoarded = false;
    passengersDeposited = 0;

    // Snaps the camera and this object to the elevator's current height, as DepositPassengers does
    // each frame.
    Vector3 p = cameraTransform.position;
    p.y = BureauElevator.main.elevation;
    cameraTransform.position = p;

    p = transform.position;
    p.y = BureauElevator.main.elevation;
    transform.position = p;

    passengers = new List<BureauElevatorPassenger>();

    // Stopping by name only affects coroutines started by name, which is how all three are started
    // here.
    StopCoroutine("CollectPassengers");
    StopCoroutine("DequeuePassengers");
    StopCoroutine("DepositPassengers");
  }

  public void SetCallActions() {
    ActorAction upAction = callActor.Find("CallUp");
    ActorAction downAction = callActor.Find("CallDown");

    // At the top floor CallUp gets the "nil" condition and at ground CallDown does; otherwise the
    // condition is cleared to an empty string.
    upAction.condition = (targetFloor == BureauElevatorFloor.Top) ? "nil" : string.Empty;
    downAction.condition = (targetFloor == BureauElevatorFloor.Ground) ? "nil" : string.Empty;
    callActor.SetDirty();
  }

  public void SetNavTargeting() {
    BureauElevatorFloor transitionFloor = 
      BureauElevator.main.floors[targetFloor];

    // Turns every floor's nav target off and then only the target floor's back on, so at most one
    // stays active.
    foreach (BureauElevatorFloor floor in BureauElevator.main.floors) {
      if (floor.navTarget != null) {
        floor.navTarget.gameObject.SetActive(false);
      }
    }

    if (transitionFloor.navTarget != null) {
      transitionFloor.navTarget.gameObject.SetActive(true);
    }
  }

  public void Call(int floor) {
    passengers = new List<BureauElevatorPassenger>();

    // Builds a fresh passenger list from the follower's party; each passenger's callback raises
    // passengersDeposited, so with a party of two, depositing completes when the counter reaches
    // 2.
    CharacterManager c = 
      Marker.main.follower.GetComponent<CharacterManager>();
    CharacterManager[] party = CharacterCompanion.GetParty(c);

    foreach (CharacterManager member in party) {
      BureauElevatorPassenger p;

      p = BureauElevator.main.QueueInteractivePassenger(
        member, 
        floor, 
        delegate { 
          passengersDeposited++; 
        }
      );

      passengers.Add(p);
    }

    passengersQueued = true;
  }

  public void OnCallUp() {
    Call(BureauElevatorFloor.Top);
  }

  public void OnCallDown() {
    Call(BureauElevatorFloor.Ground);
  }

  public void OnOpen() {
    // The elevator counts as waiting only if the follower is on its floor; Workaround then moves
    // passengers left on other floors.
    if (BureauElevator.main.SameFloor(Marker.main.follower.transform.position.y)) {
      elevatorWaiting = true;
    }

    Workaround();
  }

  public void OnClose() {
    int floor = BureauElevator.main.ClosestFloor(transform.position.y);
    elevatorWaiting = false;

    // If the doors close at the floor closest to this object before anyone boarded, the pending
    // call is dropped through DequeuePassengers.
    if (passengersQueued && !passengersBoarded && 
        BureauElevator.main.lastFloor == floor) {
      StartCoroutine("DequeuePassengers");
    }
  }

  public void OnBoard() {
    Marker.main.Lock();
    passengersBoarded = true;

    StartCoroutine("CollectPassengers");
  }

  public void OnLock() {
    elevatorWaiting = false;
  }

  public void OnSelect() {
    DialogManager.LoadAndStartConversation(
      selectionDialog,
      selectionDialogPosition.position,
      0, false, false);
  }

  /// <summary>
  /// Ground counts as outside and every other floor as inside; the events fire only when the
  /// selection crosses between them.
  /// </summary>
  public void OnSelectGround() {
    if (isInside) {
      EventManager.TriggerEvent("go-outside");
    }
    isInside = false;
    targetFloor = BureauElevatorFloor.Ground;
  }

  public void OnSelectOne() {
    if (!isInside) {
      EventManager.TriggerEvent("go-inside");
    }
    isInside = true;
    targetFloor = BureauElevatorFloor.One;
  }

  public void OnSelectTwo() {
    if (!isInside) {
      EventManager.TriggerEvent("go-inside");
    }
    isInside = true;
    targetFloor = BureauElevatorFloor.Two;
  }

  public void OnSelectThree() {
    if (!isInside) {
      EventManager.TriggerEvent("go-inside");
    }
    isInside = true;
    targetFloor = BureauElevatorFloor.Three;
  }

  public void OnSelectFour() {
    if (!isInside) {
      EventManager.TriggerEvent("go-inside");
    }
    isInside = true;
    targetFloor = BureauElevatorFloor.Four;
  }

  public void OnSelectFive() {
    if (!isInside) {
      EventManager.TriggerEvent("go-inside");
    }
    isInside = true;
    targetFloor = BureauElevatorFloor.Five;
  }

  /// <summary>
  /// Gives every passenger the chosen floor and makes them non-interactive before depositing
  /// starts.
  /// </summary>
  public void OnSelectCommit() {
    foreach(BureauElevatorPassenger p in passengers) {
      p.endFloor = targetFloor;
      p.isInteractive = false;
    }

    StartCoroutine("DepositPassengers");
  }

  /// <summary>
  /// Companion following is switched off for each rider, half a second apart, and switched back on
  /// when DepositPassengers finishes.
  /// </summary>
  public IEnumerator CollectPassengers() {
    foreach(BureauElevatorPassenger p in passengers) {
      CharacterCompanion c = p.character.GetComponent<CharacterCompanion>();

      if (c != null) {
        c.enabled = false;
      }

      p.Collect();
      yield return new WaitForSeconds(0.5f);
    }
  }

  /// <summary>
  /// If any passenger has not been collected, the queue is cleared after half a second; if all are
  /// collected nothing changes.
  /// </summary>
  public IEnumerator DequeuePassengers() {
    foreach(BureauElevatorPassenger p in passengers) {
      if (!p.isCollected) {
        yield return new WaitForSeconds(0.5f);

        passengersQueued = false;
        break;
      }
    }
  }

  public IEnumerator DepositPassengers() {
    SetCallActions();
    SetNavTargeting();

    // Each frame keeps the camera and this object at the elevator's height until every passenger
    // has been counted as deposited.
    while(true) {
      Vector3 p = cameraTransform.position;
      p.y = BureauElevator.main.elevation;
      cameraTransform.position = p;

      p = transform.position;
      p.y = BureauElevator.main.elevation;
      transform.position = p;

      if (passengersDeposited == passengers.Count) {
        foreach(BureauElevatorPassenger d in passengers) {
          CharacterCompanion c = d.character.GetComponent<CharacterCompanion>();

          if (c != null) {
            c.enabled = true;
          }
        }

        // The second event appends targetFloor's integer value to "elevator-arrive-"; Reset runs
        // one second later.
        EventManager.TriggerEvent("elevator-arrive");
        EventManager.TriggerEvent("elevator-arrive-" + targetFloor);
        yield return new WaitForSeconds(1f);

        Reset();

        break;
      }

      yield return null;
    }
  }

  public void Workaround() {
    foreach(BureauElevatorPassenger p in passengers) {
      // A passenger not on the elevator's floor is lifted to its elevation, has its navigation
      // agent re-enabled at the new spot, and walks to the workaround deposit point, which also
      // counts toward passengersDeposited.
      if (!BureauElevator.main.SameFloor(p.character.transform.position.y)) {
        Debug.Log("BureauElevatorInteraction.Workaround " + p.character.gameObject.name);

        Vector3 pos = p.character.transform.position;
        pos.y = BureauElevator.main.elevation;
        p.character.transform.position = pos;
        p.character.agent.enabled = false;
        p.character.agent.enabled = true;

        p.character.MoveTo(
          workaroundDepositTransform,
          delegate { 
            passengersDeposited++; 
          }
        );

      }
    }
  }
}
