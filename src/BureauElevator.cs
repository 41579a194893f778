using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The cab: fetches queued passengers from their floor, waits at the open door while they board,
/// then carries the riders to their endFloor and walks them out.
/// </summary>
public class BureauElevator : MonoBehaviour {
  public static BureauElevator main;

  public BureauElevatorFloor[] floors;

  /// <summary>
  /// Units a second.
  /// </summary>
  public float speed = 2f;
  /// <summary>
  /// How long the open door waits while nobody walks in.
  /// </summary>
  public float boardingTimeout = 10f;
  /// <summary>
  /// How long the door stays open after the last rider is out.
  /// </summary>
  public float closeDelay = 2f;

  /// <summary>
  /// The floor the cab is bound for, or at.
  /// </summary>
  [HideInInspector]
  public int targetFloor;
  /// <summary>
  /// The floor where the door last opened.
  /// </summary>
  [HideInInspector]
  public int lastFloor;
  [HideInInspector]
  public float elevation;

  /// <summary>
  /// The cab's spots, one a rider: "DepositPosition1" to "DepositPosition6".
  /// </summary>
  [HideInInspector]
  public Transform[] depositPositions;

  protected List<BureauElevatorPassenger> queue;

  public void Awake() {
    main = this;
    queue = new List<BureauElevatorPassenger>();

    depositPositions = new Transform[6];
    for (int i = 0; i < depositPositions.Length; i++) {
      depositPositions[i] = transform.Find("DepositPosition" + (i + 1));
    }
  }

  public void Start() {
    elevation = transform.position.y;
    targetFloor = lastFloor = ClosestFloor(elevation);

    StartCoroutine(Operate());
  }

  /// <summary>
  /// After the coroutines, so the cab and its riders stand where this frame's travel took them.
  /// </summary>
  public void LateUpdate() {
    Vector3 p = transform.position;
    p.y = elevation;
    transform.position = p;

    // Riders stand on their spots, so they go up and down with the cab.
    foreach (BureauElevatorPassenger r in queue) {
      if (r.isCollected) {
        r.character.transform.position = r.spot.position;
      }
    }
  }

  public float Height(int floor) {
    return floors[floor].door.position.y;
  }

  public int ClosestFloor(float y) {
    int closest = 0;

    for (int i = 1; i < floors.Length; i++) {
      if (Mathf.Abs(Height(i) - y) < Mathf.Abs(Height(closest) - y)) {
        closest = i;
      }
    }

    return closest;
  }

  /// <summary>
  /// True when y is within half a floor of the cab.
  /// </summary>
  public bool SameFloor(float y) {
    return ClosestFloor(y) == ClosestFloor(elevation);
  }

  public BureauElevatorPassenger QueueInteractivePassenger(CharacterManager character, int floor, System.Action onDeposited) {
    BureauElevatorPassenger p = new BureauElevatorPassenger(character, floor, onDeposited);
    p.isInteractive = true;

    queue.Add(p);
    return p;
  }

  /// <summary>
  /// The first spot of the cab that no passenger holds.
  /// </summary>
  public Transform FreeSpot() {
    foreach (Transform t in depositPositions) {
      if (!queue.Exists(p => p.spot == t)) {
        return t;
      }
    }

    return null;
  }

  /// <summary>
  /// Empties the queue, shuts every door and puts the cab back on the ground floor.
  /// </summary>
  public void Reset() {
    StopAllCoroutines();

    foreach (BureauElevatorPassenger p in queue) {
      p.character.agent.enabled = true;
      p.character.ClearMove();
    }
    queue.Clear();

    foreach (BureauElevatorFloor floor in floors) {
      floor.isDoorOpen = false;
    }

    targetFloor = lastFloor = BureauElevatorFloor.Ground;
    elevation = Height(targetFloor);

    StartCoroutine(Operate());

    EventManager.TriggerEvent("elevator-reset");
  }

  protected void Open() {
    floors[targetFloor].isDoorOpen = true;
    lastFloor = targetFloor;

    EventManager.TriggerEvent("elevator-open");
  }

  protected void Close() {
    floors[targetFloor].isDoorOpen = false;

    EventManager.TriggerEvent("elevator-close");
  }

  protected IEnumerator Travel(int floor) {
    targetFloor = floor;

    while (elevation != Height(floor)) {
      elevation = Mathf.MoveTowards(elevation, Height(floor), speed * Time.deltaTime);
      yield return null;
    }
  }

  /// <summary>
  /// One trip at a time: fetch the queue from its floor, then deliver the riders floor by floor.
  /// </summary>
  protected IEnumerator Operate() {
    while (true) {
      if (queue.Count == 0) {
        yield return null;
        continue;
      }

      yield return StartCoroutine(Travel(ClosestFloor(queue[0].character.transform.position.y)));
      Open();

      // The wait starts over whenever someone walks in; it ends when everyone is in.
      float waited = 0;
      while (!queue.TrueForAll(p => p.isCollected) && waited < boardingTimeout) {
        waited = queue.Exists(p => p.isBoarding && !p.isCollected) ? 0 : waited + Time.deltaTime;
        yield return null;
      }

      Close();
      queue.RemoveAll(p => !p.isCollected);

      if (queue.Count == 0) {
        continue;
      }

      EventManager.TriggerEvent("elevator-lock");
      EventManager.TriggerEvent("elevator-select");

      while (queue.Exists(p => p.isInteractive)) {
        yield return null;
      }

      while (queue.Count > 0) {
        int floor = queue[0].endFloor;
        yield return StartCoroutine(Travel(floor));
        Open();

        int leaving = 0;
        foreach (BureauElevatorPassenger p in queue.FindAll(r => r.endFloor == floor)) {
          BureauElevatorPassenger rider = p;
          leaving++;

          queue.Remove(rider);
          rider.character.agent.enabled = true;
          rider.character.MoveTo(floors[floor].door, delegate {
            leaving--;
            rider.onDeposited();
          });
        }

        while (leaving > 0) {
          yield return null;
        }

        yield return new WaitForSeconds(closeDelay);
        Close();
      }
    }
  }
}
