/*
 * Drives Conway's TV-carrying overlay. The Tv clips stay enabled at zero speed, and after each
 * frame's animation they receive the weight and normalized time of the matching idle, walk and run
 * clips, so the TV pose follows the base gait. Once the limp is on, carrying stops and the TV
 * meshes and overlay clips are hidden. The first instance to wake becomes main for other scripts.
 */
using UnityEngine;

public class MarquezFarmConway : MonoBehaviour
{
    public static MarquezFarmConway main;
    public Transform tv;
    public Transform tvLines;
    public Light interiorLight;
    public Light lampLight;
    [HideInInspector] public NavMeshAgent agent;
    protected ConwayLimp limp;

    protected AnimationState idleState;
    protected AnimationState walkState;
    protected AnimationState runState;
    protected AnimationState idleTvState;
    protected AnimationState walkTvState;
    protected AnimationState runTvState;

    public bool carryTv = true;

    public void Awake()
    {
        // Later instances leave main unchanged.
        if (!main)
        {
            main = this;
        }
    }

    public void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        limp = GetComponent<ConwayLimp>();

        idleState = animation["ConwayIdle"];
        walkState = animation["ConwayWalk"];
        runState = animation["ConwayRun"];
        idleTvState = animation["MarquezFarmConwayIdleTv"];
        walkTvState = animation["MarquezFarmConwayWalkTv"];
        runTvState = animation["MarquezFarmConwayRunTv"];

        // The idle overlay goes on layer 11, while walk and run share layer 1.
        idleTvState.layer = 11;
        walkTvState.layer = 1;
        runTvState.layer = 1;
        
        // Zero speed stops these clips from advancing by themselves, because LateUpdate sets their
        // time.
        idleTvState.speed = 0f;
        walkTvState.speed = 0f;
        runTvState.speed = 0f;
        idleTvState.weight = 1f;
        walkTvState.weight = 1f;
        runTvState.weight = 1f;
        idleTvState.enabled = true;
        walkTvState.enabled = true;
        runTvState.enabled = true;

        CharacterFootsteps footsteps = GetComponent<CharacterFootsteps>();
        footsteps.currentFootstepCollection = footsteps.footstepCollections[1];
    }
    
    public void LateUpdate()
    {
        // Nothing in this class sets carryTv back to true, so the TV stays hidden after the limp
        // begins.
        if (limp.limpEnabled)
        {
            carryTv = false;
        }

        tv.renderer.enabled = carryTv;
        tvLines.renderer.enabled = carryTv;
        idleTvState.enabled = carryTv;
        walkTvState.enabled = carryTv;
        runTvState.enabled = carryTv;

        idleTvState.weight = idleState.weight;
        walkTvState.weight = walkState.weight;
        runTvState.weight = runState.weight;
        idleTvState.normalizedTime = idleState.normalizedTime;
        walkTvState.normalizedTime = walkState.normalizedTime;
        runTvState.normalizedTime = runState.normalizedTime;        
    }
    public void SetLampLight()
    {
    }

    public void SetInteriorLight()
    {
    }
}
