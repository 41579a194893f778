using UnityEngine;

/// <summary>
/// What the TV signal shows: the barn until the truck heads into the cave, then the cave.
/// </summary>
public class MarquezFarmSignal : MonoBehaviour
{
    public GameObject barn;
    public GameObject cave;

    public void Start()
    {
        TuneToBarn();

        EventManager.AddEventListener("marquez-farm-tune-to-cave", () =>
        {
            TuneToCave();
        });
    }

    public void TuneToBarn()
    {
        barn.SetActive(true);
        cave.SetActive(false);
    }

    public void TuneToCave()
    {
        barn.SetActive(false);
        cave.SetActive(true);
    }
}
