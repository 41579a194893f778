using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the companion over the house stairs, which agents do not walk: her manager walks her to one end,
/// then, agent off, she moves to the other end over climbTime, and the end is announced.
/// </summary>
public class MarquezFarmStaircase : MonoBehaviour
{
    public Transform stairsBottom;
    public Transform stairsTop;
    public float climbTime = 3f;

    protected CharacterManager manager;
    protected CharacterCompanion companion;

    public void Start()
    {
        manager = GetComponent<CharacterManager>();
        companion = GetComponent<CharacterCompanion>();
    }

    public void WalkUp()
    {
        Walk(stairsBottom, stairsTop, "companion-end-stairs-up");
    }

    public void WalkDown()
    {
        Walk(stairsTop, stairsBottom, "companion-end-stairs-down");
    }

    protected void Walk(Transform from, Transform to, string endEvent)
    {
        // Turning the companion off pauses her following; whoever hears the end event takes her on.
        companion.enabled = false;
        manager.MoveTo(from, () => {
            StartCoroutine(Climb(from, to, endEvent));
        });
    }

    protected IEnumerator Climb(Transform from, Transform to, string endEvent)
    {
        manager.agent.enabled = false;
        float t = 0f;
        while (t < 1f)
        {
            t = Mathf.MoveTowards(t, 1f, Time.deltaTime / climbTime);
            transform.position = Vector3.Lerp(from.position, to.position, t);
            yield return null;
        }
        manager.agent.enabled = true;
        EventManager.TriggerEvent(endEvent);
    }
}
