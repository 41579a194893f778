/*
 * On "marquez-farm-enter-krz" runs a timed sequence. It suppresses actors, hides the cursor and
 * moves the farm to endTime. At 3 s it fires "marquez-farm-tune-to-cave", at 4 s it blends the
 * companion's tuning clip to its stop pose, and at 12 s it starts the truck entering the cave.
 */
using System.Collections;
using UnityEngine;

public class MarquezFarmEnterKrz : MonoBehaviour
{
    public float endTime;
    public Transform shannonTuningTv;
    public Transform truck;

    public void Start()
    {
        EventManager.AddEventListener("marquez-farm-enter-krz", () => {
            StartCoroutine(EnterKrzCoroutine());
        });
    }

    public void ShannonLooksAtBackdrop()
    {
        // The stop clip starts on layer 10 at weight 0 from its first frame, then blends to full
        // weight over 0.2 seconds, so it fades in over the tuning pose.
        AnimationState state = shannonTuningTv.animation["MarquezFarmShannonTuningTvStop"];
        state.layer = 10;
        state.weight = 0f;
        state.enabled = true;
        state.normalizedTime = 0f;
        shannonTuningTv.animation.Blend("MarquezFarmShannonTuningTvStop", 1f, 0.2f);
    }

    public void TruckEntersCave()
    {
        AnimationState state = truck.animation["MarquezFarmTruckEnteringCave"];
        state.weight = 1f;
        // Quarter speed makes the clip take four times its authored length.
        state.speed = 0.25f;
        state.normalizedTime = 0f;
        state.enabled = true;
    }
    
    public IEnumerator EnterKrzCoroutine()
    {
        Actor.suppressAll = true;
        InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
        PauseMenu.main.defaultCursorState = MouseCursorState.Hide;
        MarquezFarm.main.SetTime(endTime);
        yield return new WaitForSeconds(3f);
        EventManager.TriggerEvent("marquez-farm-tune-to-cave");
        yield return new WaitForSeconds(1f);
        ShannonLooksAtBackdrop();
        yield return new WaitForSeconds(8f);
        TruckEntersCave();
    }
}
