/*
 * Moves Conway up into or down out of the house as an actor action. OnActionReady disables his
 * NavMeshAgent and blends in a stair clip on layer 100, choosing the Tv variant while he carries
 * the TV. LateUpdate then eases him toward playerPosition and scrubs the farm timeline by the
 * clip's progress. When the clip ends, he is moved to where the animated root bone stands, the
 * agent is restored, the marker is dropped at endTransform and the action is released. Exit also
 * restores the cursor and footsteps and fades the music, and the stair start and end events let
 * the companion follow.
 */
using UnityEngine;

public class MarquezFarmHouseAction : ActorAction
{
    public MarquezFarmHouseActionMode mode;
    public float startTime;
    public float endTime;
    public Transform endTransform;
    protected bool transitionEnabled;
    protected string animName = string.Empty;

    public override void OnActionStart()
    {
        // Exit uses a shorter minimum of 0.25; minDuration goes back to 1.0 when the transition
        // finishes.
        minDuration = mode == MarquezFarmHouseActionMode.Exit ? 0.25f : 1.0f;

        if (mode == MarquezFarmHouseActionMode.Enter)
        {
            MarquezFarmConway.main.SetInteriorLight();
        }
    }

    public override void OnActionReady()
    {
        transitionEnabled = true;

        // While limping, mobility is not changed here.
        if (!MarquezFarmConway.main.GetComponent<ConwayLimp>().limpEnabled)
        {
            MarquezFarmConway.main.GetComponent<CharacterPlatformMovement>().mobility =
                mode == MarquezFarmHouseActionMode.Enter ? 0f : 1f;
        }
        // Layer 100 places all four stair clips above Conway's other clip layers, including the TV
        // overlays on layers 1 and 11.
        MarquezFarmConway.main.animation["MarquezFarmConwayWalkUp"].layer = 100;
        MarquezFarmConway.main.animation["MarquezFarmConwayWalkDown"].layer = 100;
        MarquezFarmConway.main.animation["MarquezFarmConwayWalkUpTv"].layer = 100;
        MarquezFarmConway.main.animation["MarquezFarmConwayWalkDownTv"].layer = 100;
        animName = mode == MarquezFarmHouseActionMode.Enter ?
            "MarquezFarmConwayWalkUp" : "MarquezFarmConwayWalkDown";
        if (MarquezFarmConway.main.carryTv)
        {
            animName += "Tv";
        }
        // Starting at weight 0 and blending to 1 over 0.25 s fades the stair clip in from its
        // first frame instead of popping it in.
        MarquezFarmConway.main.animation[animName].normalizedTime = 0f;
        MarquezFarmConway.main.animation[animName].enabled = true;
        MarquezFarmConway.main.animation[animName].weight = 0f;
        MarquezFarmConway.main.animation.Blend(animName, 1f, 0.25f);
        // The agent is off so that LateUpdate can set the transform directly.
        MarquezFarmConway.main.agent.enabled = false;

        CharacterFootsteps footsteps = MarquezFarmConway.main.GetComponent<CharacterFootsteps>();
        if (mode == MarquezFarmHouseActionMode.Enter)
        {
            if (GameStateManager.main.CheckCondition("conway-limp"))
            {
                footsteps.SetFootstepCollectionByName("limp");
            }
            else
            {
                footsteps.SetFootstepCollectionByName("tile");
            }
        }

        if (mode == MarquezFarmHouseActionMode.Enter)
        {
            EventManager.TriggerEvent("player-start-stairs-up");
        }
        else
        {
            EventManager.TriggerEvent("player-start-stairs-down");
        }
    }
    
    public void LateUpdate()
    {
        if (transitionEnabled)
        {
            MarquezFarmConway.main.transform.position = Vector3.MoveTowards(
                MarquezFarmConway.main.transform.position,
                playerPosition.position, Time.deltaTime * 2f);
            MarquezFarmConway.main.transform.forward = Vector3.MoveTowards(
                MarquezFarmConway.main.transform.forward,
                playerPosition.forward, Time.deltaTime * 2f);

            // The timeline follows clip progress: startTime 0.6, endTime 0.8 and normalizedTime
            // 0.5 give 0.7.
            MarquezFarm.main.SetTime(Mathf.Lerp(startTime, endTime,
                MarquezFarmConway.main.animation[animName].normalizedTime));
            if (MarquezFarmConway.main.animation[animName].normalizedTime >= 1f)
            {
                // The clip carries the root bone away from the object; copying the bone's world
                // position to the object keeps Conway where the animation left him.
                Vector3 newPosition = MarquezFarmConway.main.transform
                    .Find("ConwayArmature/root").position;
                MarquezFarmConway.main.transform.position = newPosition;
                MarquezFarmConway.main.agent.enabled = true;

                MarquezFarmConway.main.animation.Blend(animName, 0f, 0.5f);
                // The clip is disabled only after its 0.5-second blend-out has finished.
                StartCoroutine(TimeUtils.Delay(() => {
                    MarquezFarmConway.main.animation[animName].enabled = false;
                }, 0.5f));
                Marker.main.Drop(endTransform.position, true, true);
                transitionEnabled = false;
                minDuration = 1.0f;
                Release();

                if (mode == MarquezFarmHouseActionMode.Exit)
                {
                    MarquezFarmConway.main.SetLampLight();
                    InputManager.main.CurrentMouseState.CursorState =
                        MouseCursorState.GameCursor;
                    PauseMenu.main.defaultCursorState = MouseCursorState.GameCursor;
                    CharacterFootsteps footsteps = MarquezFarmConway.main
                        .GetComponent<CharacterFootsteps>();
                    footsteps.currentFootstepCollection = footsteps.footstepCollections[1];
                    MarquezFarmSounds.main.FadeOutMusic();
                }

                if (mode == MarquezFarmHouseActionMode.Enter)
                {
                    EventManager.TriggerEvent("player-end-stairs-up");
                }
                else
                {
                    EventManager.TriggerEvent("player-end-stairs-down");
                }
            }
        }

        // animName stays empty until the first OnActionReady, and this guard skips the clip lookup
        // until then. While the finished clip still holds weight, the root bone is held at local
        // zero so its offset is not added again on top of the moved object.
        if (animName.Length > 0 &&
            MarquezFarmConway.main.animation[animName].weight > 0f &&
            MarquezFarmConway.main.animation[animName].normalizedTime >= 1f)
        {
            MarquezFarmConway.main.transform.Find("ConwayArmature/root").localPosition =
                Vector3.zero;
        }
    }
}
