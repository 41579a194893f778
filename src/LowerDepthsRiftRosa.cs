/*
 * Hides the object ten units below the world origin at Start and returns it to its recorded start
 * position when "rosa-enters" fires.
 */
using UnityEngine;

public class LowerDepthsRiftRosa : MonoBehaviour
{
    protected Vector3 initialPosition;

    public void Start()
    {
        initialPosition = transform.position;

        transform.position = Vector3.zero + new Vector3(0.0f, -10.0f, 0.0f);

        EventManager.AddEventListener("rosa-enters", () =>
        {
            transform.position = initialPosition;
        });
    }
}
