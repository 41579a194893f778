using UnityEngine;

/// <summary>
/// One floor of the elevator shaft. Its door's height is the floor's height; its nav target is on
/// only while the party is on this floor.
/// </summary>
[System.Serializable]
public class BureauElevatorFloor {
  public const int Ground = 0;
  public const int One = 1;
  public const int Two = 2;
  public const int Three = 3;
  public const int Four = 4;
  public const int Five = 5;
  public const int Top = 5;

  public Transform door;
  public Transform navTarget;

  [HideInInspector]
  public bool isDoorOpen;
}
