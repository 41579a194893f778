using UnityEngine;

/// <summary>
/// One character's ride: queued where it stands, collected into a free spot of the cab, carried to
/// endFloor and walked out there.
/// </summary>
public class BureauElevatorPassenger {
  public CharacterManager character;
  public int endFloor;
  public System.Action onDeposited;

  /// <summary>
  /// The cab leaves only once no passenger is interactive, that is once the destination is chosen.
  /// </summary>
  public bool isInteractive;
  public bool isBoarding;
  public bool isCollected;
  public Transform spot;

  public BureauElevatorPassenger(CharacterManager character, int endFloor, System.Action onDeposited) {
    this.character = character;
    this.endFloor = endFloor;
    this.onDeposited = onDeposited;
  }

  public void Collect() {
    spot = BureauElevator.main.FreeSpot();
    isBoarding = true;

    character.MoveTo(spot, delegate {
      // From here the cab carries the character; its agent would hold it at the old floor.
      character.agent.enabled = false;
      isCollected = true;
    });
  }
}
