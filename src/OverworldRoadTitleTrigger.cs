/*
 * While the player stays in this trigger, pushes its road name onto the on-screen label and fires
 * the event for its background sound; leaving the trigger pops the name. Repeated pushes on each
 * physics step add no duplicate.
 */
using UnityEngine;

public class OverworldRoadTitleTrigger : MonoBehaviour
{
    public string roadName = string.Empty;
    public OverworldBackgroundSound backgroundSound = OverworldBackgroundSound.CountryRoad;

    private void Awake()
    {
        if (roadName == string.Empty)
        {
            // An unset name comes from the object name, so Collider_River_Road becomes River Road.
            roadName = gameObject.name.Replace("Collider_", string.Empty).Replace("_", " ");
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            OverworldLabel.main.PushTitle(roadName);

            if (backgroundSound == OverworldBackgroundSound.BusyHighway)
            {
                EventManager.TriggerEvent("overworld-busy-highway");
            }
            else if (backgroundSound == OverworldBackgroundSound.CountryRoad)
            {
                EventManager.TriggerEvent("overworld-country-road");
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            OverworldLabel.main.PopTitle(roadName);
        }
    }
}
