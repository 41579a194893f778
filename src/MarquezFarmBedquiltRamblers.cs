/*
 * Shows the band object only once the weaver-gone flag is set and the band has not yet been seen,
 * and hides the foreground figure when it does. Leaving the area while that condition holds
 * records the band as seen, so the scene is shown only once. The outro event sets the farm's
 * minTime, after which Update tilts the band by easing its X angle from 0 toward -90 degrees as
 * time/minTime rises.
 */
using UnityEngine;

public class MarquezFarmBedquiltRamblers : MonoBehaviour
{
    public Transform foregroundFigure;
    protected Transform band;
 
    public void Start()
    {
        string condition = "marquez-farm-weaver-gone+!marquez-farm-seen-band";

        if (GameStateManager.main.CheckCondition(condition))
        {
            Activate();
        }
        else
        {
            Deactivate();
        }

        EventManager.AddEventListener("leaving-area", () => {
            if (GameStateManager.main.CheckCondition(condition))
            {
                GameStateManager.main.SetGameVar("marquez-farm-seen-band", "true");
            }
        });

        EventManager.AddEventListener("marquez-farm-weaver-gone", () => {
            Activate();
        });

        EventManager.AddEventListener("marquez-farm-band-outro", () => {
            MarquezFarm.main.minTime = 0.16667f;
        });
        
        band = transform.Find("Band");
    }
    
    public void Activate()
    {
        gameObject.SetActive(true);
        foregroundFigure.gameObject.SetActive(false);
    }
    
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Update()
    {
        if (MarquezFarm.main.minTime > 0f)
        {
            float angle = Lerp.EaseInOut(0f, -90f, MarquezFarm.main.time/MarquezFarm.main.minTime, 0.6f, 0.4f);
            band.localEulerAngles = new Vector3(angle, 0f, 0f);
        }
    }
}
