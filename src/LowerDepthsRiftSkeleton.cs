/*
 * Hides the object ten units below the world origin at Start and restores its start position on
 * "setup-skeleton", or whenever SetupSkeleton is called directly.
 */
using UnityEngine;

public class LowerDepthsRiftSkeleton : MonoBehaviour
{
    protected Vector3 initialPosition;

    public void Start()
    {
        initialPosition = transform.position;

        transform.position = Vector3.zero + new Vector3(0.0f, -10.0f, 0.0f);

        EventManager.AddEventListener("setup-skeleton", () =>
        {
            SetupSkeleton();
        });
    }

    public void SetupSkeleton()
    {
        transform.position = initialPosition;
    }
}
