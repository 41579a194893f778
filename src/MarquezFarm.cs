/*
 * Drives a farm scene. Its master "MarquezFarm" clip is scrubbed by hand toward a target time, and
 * procedural motion animates a rocking chair, a windmill, mist, a TV image and a truck. Start sets
 * up the animation states from saved game conditions, caches child transforms by path, and
 * registers listeners for the lightswitch and weaver-gone events; these listeners record game
 * variables. Each LateUpdate eases the clip's normalized time toward timeTarget under a speed cap,
 * writes it to both the main clip and the TV clip, and publishes it in time. A backdrop camera
 * also copies the main camera every frame.
 */
using UnityEngine;

public class MarquezFarm : MonoBehaviour
{
    public static MarquezFarm main;

    /// <summary>
    /// This is the smoothed normalized scene time from the last LateUpdate, exposed for other
    /// scripts to read.
    /// </summary>
    [HideInInspector]
    public float time;
    /// <summary>
    /// SetTime will not target anything below this, but SetTimeImmediately and SetAnimationTime
    /// ignore it.
    /// </summary>
    [HideInInspector]
    public float minTime;

    /// <summary>
    /// This is the velocity that SmoothDamp carries between frames.
    /// </summary>
    [HideInInspector]
    public float timeVelocity;

    [HideInInspector]
    public bool tvEnabled = true;

    protected float maxSpeed;

    protected float timeTarget;

    protected Noise1 noise1;
    protected Noise1 noise2;

    protected Transform rockingChair;
    protected float rockingChairMultiplier;
    protected float rockingChairTarget;

    protected Collider actorTvCollider;

    protected GameObject weaver;
    protected GameObject car;

    protected Transform windmillPivot;
    protected Transform windmillBladesLines;

    protected Transform mist;

    protected Transform tvImageDetail;
    protected float tvImageDetailAlbedo;

    protected Transform truckBody;
    protected Transform truckGlow;

    protected Camera backdropCamera;

    public void Awake()
    {
        if (!main)
        {
            main = this;
        }
    }

    public void Start()
    {
        animation["MarquezFarmLightswitch"].layer = 10;

        // If the saved state says the switch was already flipped, the lightswitch clip runs at
        // speed 5. Otherwise it stays frozen until the lightswitch event.
        if (GameStateManager.main.CheckCondition("marquez-farm-lightswitch"))
        {
            animation["MarquezFarmLightswitch"].speed = 5.0f;
        }
        else
        {
            animation["MarquezFarmLightswitch"].speed = 0.0f;
        }

        animation["MarquezFarmLightswitch"].weight = 1.0f;
        animation["MarquezFarmLightswitch"].enabled = true;

        animation["MarquezFarmHouseTv"].layer = 1;
        animation["MarquezFarmHouseTv"].speed = 0.0f;
        animation["MarquezFarmHouseTv"].weight = 1.0f;
        // The TV clip stays off until DisableTv enables it. LateUpdate keeps its time in step with
        // the main clip either way.
        animation["MarquezFarmHouseTv"].enabled = false;

        // With its speed at zero, the main clip advances only through the time LateUpdate writes.
        animation["MarquezFarm"].speed = 0.0f;
        animation.Play("MarquezFarm");

        noise1 = new Noise1(2);
        noise1.samples[0] = 0.0f;
        noise1.samples[1] = 1.0f;

        noise2 = new Noise1(16);

        rockingChair = transform.Find("MarquezFarmHouse/RockingChair");
        rockingChairMultiplier = 1.0f;
        rockingChairTarget = 1.0f;

        actorTvCollider = transform.Find("/ActorTv").GetComponent<Collider>();
        actorTvCollider.enabled = false;

        weaver = transform.Find("/Weaver").gameObject;
        car = transform.Find("MarquezFarmHouse/Car").gameObject;

        windmillPivot = transform.Find("MarquezFarmBackdrop/WindmillTowerLines/WindmillPivot");
        windmillBladesLines = transform.Find("MarquezFarmBackdrop/WindmillTowerLines/WindmillPivot/WindmillBladesLines");

        mist = transform.Find("MarquezFarmBackdrop/Mist");
        tvImageDetail = transform.Find("MarquezFarmHouse/TvImageDetail");
        // The starting value is stored so the flicker can be subtracted from it each frame without
        // building up.
        tvImageDetailAlbedo = tvImageDetail.renderer.material.GetFloat("_Albedo");

        truckBody = transform.Find("MarquezFarmForeground/Truck/TruckBody");
        truckGlow = transform.Find("MarquezFarmForeground/Truck/TruckGlow");

        EventManager.AddEventListener("marquez-farm-lightswitch", () =>
        {
			// Saving is disabled here and re-enabled by the "marquez-farm-weaver-gone" listener
			// below.
			EventManager.TriggerEvent("disable-save");
            GameStateManager.main.SetGameVar("marquez-farm-lightswitch", "true", true);
            transform.Find("/ActorWeaver").GetComponent<Actor>().Trigger("Talk");

            animation["MarquezFarmLightswitch"].speed = 5.0f;

            // At 0.5 per second in LateUpdate, the rocking motion dies away over two seconds.
            rockingChairTarget = 0.0f;
        });

        EventManager.AddEventListener("marquez-farm-weaver-gone", () =>
        {
			EventManager.TriggerEvent("enable-save");
            GameStateManager.main.SetGameVar("marquez-farm-weaver-gone", "true", true);
            weaver.gameObject.SetActive(false);
            car.SetActive(false);
        });

        // These checks use saved conditions to restore the state that the events would set if they
        // fired in this session.
        if (GameStateManager.main.CheckCondition("marquez-farm-setuptv"))
        {
            DisableTv();
        }
        else
        {
            EnableTv();
        }

        if (GameStateManager.main.CheckCondition("marquez-farm-weaver-gone"))
        {
            weaver.gameObject.SetActive(false);
            car.SetActive(false);
        }

        backdropCamera = transform.Find("MarquezFarmCameraBackdrop").GetComponent<Camera>();
    }

    // LateUpdate is in here because it relies on the coordinate transform values for syncing.
    public void LateUpdate()
    {
        float myTime = animation["MarquezFarm"].normalizedTime;

        // At myTime 0.5 the base cap is 0.021. It is then scaled by two Lerp.Linear factors that
        // run from 0.5 to 1 and from 1 to 0.005.
        maxSpeed = Mathf.Lerp(0.04f, 0.002f, myTime);
        maxSpeed *= Lerp.Linear(0.5f, 1.0f, myTime, 0.0f, 0.2f);
        maxSpeed *= Lerp.Linear(1.0f, 0.005f, myTime, 0.66667f, 0.33333f);

        // The cap is in normalized units per second. At a cap of 0.002, crossing the whole clip
        // would take 500 seconds.
        myTime = Mathf.SmoothDamp(myTime, timeTarget, ref timeVelocity, 3.0f, maxSpeed);

        animation["MarquezFarm"].normalizedTime = myTime;
        // The TV clip takes the same time, so both animations stay synchronized.
        animation["MarquezFarmHouseTv"].normalizedTime = myTime;

        rockingChairMultiplier = Mathf.MoveTowards(rockingChairMultiplier, rockingChairTarget, Time.deltaTime * 0.5f);
        // The pitch is 270 degrees plus a noise-driven swing. The swing's amplitude comes from a
        // Lerp.Linear between 0 and 10 keyed on myTime, with offsets 5/12 and 7/12 that add up to
        // 1, and it is scaled by rockingChairMultiplier.
        rockingChair.localEulerAngles = new Vector3(270.0f + (noise1.Cosine(Time.time * 0.5f) * 2.0f - 1.0f) *
            Lerp.Linear(0.0f, 10.0f, myTime, 0.41666666666666666666666666666667f, 0.58333333333333333333333333333333f) * rockingChairMultiplier, 35.0f, 0.0f);

        windmillPivot.localEulerAngles = new Vector3(0.0f, 0.0f, (noise2.Cosine(Time.time * 0.002f) * 2.0f - 1.0f) * 30.0f);
        // The blades turn about their local up axis at up to 200 degrees per second, scaled by
        // slow noise.
        windmillBladesLines.Rotate(Vector3.up * (Time.deltaTime * 200.0f * noise2.Linear(Time.time * 0.01f)));

        // The mist texture scrolls horizontally at 0.002 UV units per second.
        mist.renderer.material.mainTextureOffset = new Vector2(Time.time * 0.002f, 0.0f);
        float tvFlicker = noise1.Linear(Time.time * 10.0f) * 0.1f;

        // Subtracts from the _Albedo value the material held at start.
        tvImageDetail.renderer.material.SetFloat("_Albedo", tvImageDetailAlbedo - tvFlicker);

        // The body and glow get the same offset so they shake together along local z.
        float truckOffset = (noise1.Linear(Time.time * 8.0f) * 2.0f - 1.0f) * 0.015f;
        truckBody.localPosition = new Vector3(0.0f, 0.0f, truckOffset);
        truckGlow.localPosition = new Vector3(0.0f, 0.0f, truckOffset);

        time = myTime;

        backdropCamera.transform.position = Camera.main.transform.position;
        backdropCamera.transform.rotation = Camera.main.transform.rotation;
        backdropCamera.fieldOfView = Camera.main.fieldOfView;
        backdropCamera.nearClipPlane = Camera.main.nearClipPlane;
        backdropCamera.farClipPlane = Camera.main.farClipPlane;
    }

    /// <summary>
    /// Example: SetTime(0.1) with a minTime of 0.3 targets 0.3.
    /// </summary>
    public void SetTime(float time)
    {
        timeTarget = Mathf.Max(time, minTime);
    }

    public void SetTimeImmediately(float time)
    {
        // Zeroing the velocity stops SmoothDamp from carrying old momentum past the jump. The TV
        // clip catches up on the next LateUpdate.
        timeVelocity = 0.0f;
        animation["MarquezFarm"].normalizedTime = timeTarget = time;
    }

    public void OnLightswitch()
    {
        animation["MarquezFarmLightswitch"].weight = 0.0f;
        animation["MarquezFarmLightswitch"].enabled = false;
    }

    public void EnableTv()
    {
        tvEnabled = true;

        animation["MarquezFarmHouseTv"].enabled = false;
        // This is called from Start, so MarquezFarmConway.main must already be assigned by then.
        MarquezFarmConway.main.carryTv = true;
    }

    public void DisableTv()
    {
        tvEnabled = false;

        animation["MarquezFarmHouseTv"].enabled = true;
        MarquezFarmConway.main.carryTv = false;
    }

    public void EnableWindowActors()
    {
        actorTvCollider.enabled = true;
    }

    public void DisableWindowActors()
    {
        actorTvCollider.enabled = false;
    }

    public void SetAnimationTime(float time)
    {
        // Unlike SetTimeImmediately, this leaves timeTarget and the velocity untouched, so
        // LateUpdate eases the time back toward the old target.
        animation["MarquezFarm"].normalizedTime = time;
    }

    public void PrintAnimationTime()
    {
        Debug.Log(animation["MarquezFarm"].normalizedTime);
    }
}
