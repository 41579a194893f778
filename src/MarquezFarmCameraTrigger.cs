/*
 * Holds the farm timeline at a fixed time every physics step while the player is inside.
 */
using UnityEngine;

public class MarquezFarmCameraTrigger : MonoBehaviour
{
    public float time;
    
    public void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            MarquezFarm.main.SetTime(time);
        }
    }
}
