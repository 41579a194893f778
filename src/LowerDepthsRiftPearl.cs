/*
 * Walks one character to a stool and seats it on "pearl-enters", and on "pearl-leaves" stands it
 * up, walks it to a corner and then brings in two more characters. MoveToBar and MoveToCorner work
 * by timed waits between navigation-agent destinations rather than by checking arrival. SitDown
 * and StandUp move their clips by writing normalizedTime directly, and both act on the shared
 * sitIdle state: one raises its weight and the other lowers it. Update keeps a shadow under the
 * torso each frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class LowerDepthsRiftPearl : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to run Awake becomes main; later instances leave it unchanged.
    /// </summary>
    public static LowerDepthsRiftPearl main;

    public Transform torso;
    public Transform pearlShadow;
    public Transform waypointStool;
    public Transform waypointBeforeStool;
    public Transform waypointCorner;

    protected CharacterManager manager;

    protected AnimationState sitDown;
    protected AnimationState sitIdle;
    protected AnimationState standUp;

    public void Awake()
    {
        if (!main)
        {
            main = this;
        }

        manager = GetComponent<CharacterManager>();
    }

    public void Start()
    {
        sitDown = animation["PearlSitDown"];
        sitIdle = animation["PearlIdleSit"];
        standUp = animation["PearlStandUp"];

        // A speed of zero stops the clip from advancing on its own, so the coroutines below can
        // drive normalizedTime by hand. The transition clips share layer 19 and the seated loop
        // uses layer 20.
        sitDown.layer = 19;
        sitDown.speed = 0.0f;

        standUp.layer = 19;
        standUp.speed = 0.0f;

        sitIdle.layer = 20;

        EventManager.AddEventListener("pearl-enters", () =>
        {
            StartCoroutine(MoveToBar());
        });

        EventManager.AddEventListener("pearl-leaves", () =>
        {
            StartCoroutine(MoveToCorner());
        });
    }

    public void Update()
    {
        Vector3 position = torso.position;
        position.y = 0.0f;

        // The shadow tracks the torso horizontally but always sits at a world height of 2.2,
        // however high the torso is.
        pearlShadow.position = position + Vector3.up * 2.2f;
    }

    public IEnumerator MoveToBar(Action fn = null)
    {
        manager.agent.SetDestination(waypointBeforeStool.position);

        // The agent gets six seconds to reach the waypoint before the stool, then one second to
        // reach the stool, before sitting begins.
        yield return new WaitForSeconds(6.0f);

        manager.agent.SetDestination(waypointStool.position);

        yield return new WaitForSeconds(1.0f);

        StartCoroutine(SitDown());

        // fn runs as soon as SitDown has been started, while the sitting blend is still in
        // progress, not after it finishes.
        if (fn != null)
        {
            fn();
        }
    }

    public IEnumerator MoveToCorner(Action fn = null)
    {
        StartCoroutine(StandUp());

        // StandUp takes about four seconds at 0.25 per second, so walking starts half a second
        // before the stand-up blend ends.
        yield return new WaitForSeconds(3.5f);

        manager.agent.SetDestination(waypointBeforeStool.position);

        yield return new WaitForSeconds(1.0f);

        manager.MoveTo(waypointCorner, fn);

        yield return new WaitForSeconds(1.5f);

        // Rosa appears 1.5 seconds after the corner move is issued, and the next event fires half
        // a second after that.
        EventManager.TriggerEvent("rosa-enters");

        yield return new WaitForSeconds(0.5f);

        EventManager.TriggerEvent("lawrence-enters");
    }

    public IEnumerator SitDown(Action fn = null)
    {
        float time = 0.0f;

        sitDown.enabled = true;
        sitIdle.enabled = true;

        while (true)
        {
            // The value rises 0.25 per second, so the blend lasts about four seconds. MoveTowards
            // lands exactly on 1.0, which makes the equality test below end the loop.
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 0.25f);

            sitDown.normalizedTime = time;
            sitDown.weight = Lerp.Linear(0.0f, 1.0f, time, 0.0f, 0.25f);
            sitIdle.weight = Lerp.Linear(0.0f, 1.0f, time, 0.75f, 0.25f);

            if (time == 1.0f) { break; }

            yield return null;
        }

        // Only the transition is switched off here. sitIdle stays enabled so the seated pose holds
        // until StandUp disables it.
        sitDown.enabled = false;

        if (fn != null)
        {
            fn();
        }
    }

    public IEnumerator StandUp(Action fn = null)
    {
        float time = 0.0f;

        standUp.enabled = true;

        while (true)
        {
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 0.25f);

            standUp.normalizedTime = time;
            standUp.weight = Lerp.Linear(1.0f, 0.0f, time, 0.75f, 0.25f);
            sitIdle.weight = Lerp.Linear(1.0f, 0.0f, time, 0.0f, 0.25f);

            if (time == 1.0f) { break; }

            yield return null;
        }

        // Both states are switched off only once the stand-up blend has reached 1.
        standUp.enabled = false;
        sitIdle.enabled = false;

        if (fn != null)
        {
            fn();
        }
    }
}
