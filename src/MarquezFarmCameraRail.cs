/*
 * Scrubs the farm timeline by how far the player has moved along direction inside this trigger.
 */
using UnityEngine;

public class MarquezFarmCameraRail : MonoBehaviour
{
    public float startTime;
    public Vector3 direction = Vector3.forward;
    public float endTime = 1f;
    
    public void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            // The length of direction sets the rail length: with direction (0,0,10), a player 5
            // units ahead gives 0.5, and positions behind or beyond clamp to 0 or 1.
            float percent = Mathf.Clamp01(
                Vector3.Dot(direction.normalized,
                    other.transform.position - transform.position)/direction.magnitude);
            MarquezFarm.main.SetTime(Mathf.Lerp(startTime, endTime, percent));
        }
    }
}
