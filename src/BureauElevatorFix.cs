using UnityEngine;

/// <summary>
/// The way out of a stuck ride: the emergency icon shows once a boarded ride has not arrived within
/// timeLimit, and applying the fix resets the elevator and puts the party at the chosen floor.
/// </summary>
public class BureauElevatorFix : MonoBehaviour {
  public static BureauElevatorFix main;

  public BureauElevatorInteraction interaction;
  public GameObject icon;
  public CameraActor cameraActor;
  public float timeLimit = 60f;

  protected bool riding;
  protected float rideTime;

  public void Awake() {
    main = this;
  }

  public void Start() {
    icon.SetActive(false);

    EventManager.AddEventListener("elevator-board", delegate() {
      riding = true;
      rideTime = 0;
    });
    EventManager.AddEventListener("elevator-arrive", delegate() { riding = false; });
    EventManager.AddEventListener("elevator-reset", delegate() { riding = false; });
  }

  public void Update() {
    if (riding) {
      rideTime += Time.deltaTime;
    }

    bool stuck = riding && rideTime > timeLimit;
    if (icon.activeSelf != stuck) {
      icon.SetActive(stuck);
    }
  }

  /// <summary>
  /// As the console's JumpToFloor: each party member on its cab spot at the floor's height, with the
  /// camera rig and the interaction lifted there too.
  /// </summary>
  public void ApplyFix() {
    int f = interaction.targetFloor;
    CharacterManager[] party = CharacterCompanion.GetParty(Marker.main.follower.GetComponent<CharacterManager>());

    BureauElevator.main.Reset();

    float y = BureauElevator.main.Height(f);

    for (int i = 0; i < party.Length; i++) {
      Transform spot = BureauElevator.main.depositPositions[i];
      Vector3 pos = spot.position;
      pos.y = y;

      party[i].agent.enabled = false;
      party[i].transform.position = pos;
      party[i].transform.rotation = spot.rotation;
      party[i].agent.enabled = true;

      CharacterCompanion c = party[i].GetComponent<CharacterCompanion>();
      if (c != null) {
        c.enabled = true;
      }
    }

    Vector3 p = interaction.cameraTransform.position;
    p.y = y;
    interaction.cameraTransform.position = p;

    p = interaction.transform.position;
    p.y = y;
    interaction.transform.position = p;

    interaction.targetFloor = f;
    interaction.SetCallActions();
    interaction.SetNavTargeting();

    if (cameraActor != null) {
      cameraActor.SnapToTarget();
    }

    icon.SetActive(false);
  }
}
