/*
 * Drives the scene's lights each frame from public level values that other scripts set or animate,
 * such as the act cues and the traffic coroutines here. Update combines those levels into
 * intensities and colours for the main, ambient, backdrop, spot and skeleton lights, and into
 * material values on the glow and shadow objects, with intermissionLevel subtracted from the main
 * and spot levels. The spotlight runs as a small state machine: SpotlightOn, SpotlightOff and
 * SetSpotlight set the state, and Update fades the level and moves the light only once it is dark.
 * The traffic coroutines animate outsideTrafficLevel and outsideTrafficPan, and a busy flag lets
 * only one of them run at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LowerDepthsRiftLighting:MonoBehaviour{
    /// <summary>
    /// Set in Awake by the first instance only; other scripts reach the lighting through it.
    /// </summary>
    public static LowerDepthsRiftLighting main;
    
    //control values
    public bool testing;
    
    public float timeOfDay;//0: day, 0.5: dusk, 1: night
    public float backdropLightLevel; //out in the back of the house
    public float outsideLightLevel; //outside in front of the house
    public float outsideTrafficLevel; //how much does traffic effect outsideLightLevel
    public float spotlightLevel;
    public float intermissionLevel;

    public float skeletonLightLevel;
    
    public float mainLightLevel = 1;
    public float jukeboxLightLevel = 1;
    /// <summary>
    /// Splits the traffic light between the two outside glows: the left glow is weighted by
    /// Lerp.Linear(1,0,pan,...) and the right glow by the reverse.
    /// </summary>
    public float outsideTrafficPan;

    //connect up
    public float tvLightFactor;
    public float ambientLightFactor;
    public Light mainLight;
    public Light ambientLight;
    public Light backdropLight;
    public Light spotLight;
    public Light skeletonLight;
    public Color overheadLightColor;
    public Color tvLightColor;
    public Color backdropLightColor;

    public Color dayLightColor;
    public Color duskLightColor;
    public Color nightLightColor;
    public Color trafficLightColor;
    
    public Transform liquorStandShadow;
    public Transform jukeboxGlow;
    public Transform outsideGlowLeft;
    public Transform outsideGlowRight;
    public Transform lightrigGlow;
    public Transform[] spotlightLocations;
    
    /// <summary>
    /// When true, Update fades the spotlight toward 0 even in state 1; the cue script sets it
    /// during scene changes.
    /// </summary>
    [HideInInspector]
    public bool suppressSpotlight;
    /// <summary>
    /// Read from the material once in Start, so each frame's shadow alpha scales this starting
    /// value rather than compounding.
    /// </summary>
    protected float baseShadowAlpha;
    
    /// <summary>
    /// True while a traffic coroutine runs; the three public traffic methods drop calls until it
    /// clears.
    /// </summary>
    protected bool trafficLightBusy;

    protected Dictionary<string,Transform> spotlightLookup;
    /// <summary>
    /// 0 means the spotlight was never switched on, so Update holds its level at 0; 1 means fading
    /// on; 2 means fading off.
    /// </summary>
    protected int spotlightState;
    /// <summary>
    /// Seconds for a full 0-to-1 fade, since Update steps the level by deltaTime divided by this;
    /// 15 gives a 15-second fade-in.
    /// </summary>
    protected float spotlightTransitionDuration;
    /// <summary>
    /// Target position; Update moves the light here only while the spotlight level sits at 0.
    /// </summary>
    protected Transform spotlightLocation;

    /// <summary>
    /// Queued state, applied once the spotlight has faded to 0. Only the value 1 triggers anything,
    /// and it is reset to -1 after use.
    /// </summary>
    protected int nextSpotlightState;
    protected float nextSpotlightDuration;
    
    /// <summary>
    /// Blend from 0 to 1 that raises the ambient multiplier from 0.5 to 5. Update eases it so it
    /// never jumps.
    /// </summary>
    protected float ambientBoost;
    /// <summary>
    /// Sampled in Update to give the skeleton light a slow wobble.
    /// </summary>
    protected Noise1 noise;
    
    public void Awake(){
        if(!main){ main = this; }
    }
    
    public void Start(){
        baseShadowAlpha = liquorStandShadow.renderer.material.GetFloat("_Alpha");
        
        spotlightLookup = new Dictionary<string, Transform>();
        // spotlightLocations must hold at least one entry; the first entry is the starting
        // location.
        spotlightLocation = spotlightLocations[0];
        foreach(Transform t in spotlightLocations){
            // SetSpotlight looks locations up by GameObject name; Dictionary.Add throws if two
            // locations share a name.
            spotlightLookup.Add(t.gameObject.name,t);
        }

        noise = new Noise1(64);
        
        // A drive-by raised elsewhere is dropped if a traffic move is already running.
        EventManager.AddEventListener("drive-by",()=>{
            TrafficDriveby();
        });
    }
    
    public void Update(){
        if(testing){
            UpdateTesting();
        }
        
        // Angle between the view ray and a fixed down-and-back direction, scaled to 0..1: looking
        // along that direction gives 0 and looking straight against it gives 1.
        float newAmbientBoost = Vector3.Angle(RiftSightline.main.ray.direction,-new Vector3(0,0.75f,1).normalized)/180;
        newAmbientBoost = Lerp.Linear(0,1,newAmbientBoost,0.5f,0.5f);
        
        // Moves at most 0.25 per second, so a full swing takes at least 4 seconds and turning the
        // head does not make the ambient light jump.
        ambientBoost = Mathf.MoveTowards(ambientBoost, newAmbientBoost, Time.deltaTime*0.25f);

        // State 0 pins the level at 0, so the spotlight stays dark until SpotlightOn is called.
        if(spotlightState == 0){
            spotlightLevel = 0;
        }else{
            // Fades toward 1 only in state 1 without suppression; otherwise it fades toward 0.
            spotlightLevel = Mathf.MoveTowards(spotlightLevel, (spotlightState == 1 && !suppressSpotlight)?1:0, Time.deltaTime/spotlightTransitionDuration);
        }

        // Once a used spotlight is fully dark, it is moved to the stored location, which hides the
        // jump. A queued fade-in from SetSpotlight then starts, and the queue is cleared so it
        // fires only once.
        if(spotlightState != 0 && spotlightLevel == 0){
            spotlightLevel = 0;
            spotLight.transform.position = spotlightLocation.position;
            if(nextSpotlightState == 1){
                SpotlightOn(nextSpotlightDuration);
                nextSpotlightState = -1;
            }
        }
        
        // Intermission dims the spot: a level of 1 with intermission 0.4 gives 0.6, clamped to
        // 0..1.
        float spotLightIntensity = Mathf.Clamp01(spotlightLevel-intermissionLevel);
        
        spotLight.intensity = spotLightIntensity;
        
        
        // The TV's light, scaled by tvLightFactor, adds to the main light. Lerp.Linear runs from
        // that amount to 0, using the main level minus intermission as its input.
        float ambientTvLightAmt = Lerp.Linear(LowerDepthsRiftTv.main.finalIntensity*tvLightFactor,0,(mainLightLevel-intermissionLevel),0.5f,0.5f);

        // Spot intensity is subtracted, so the room darkens as the spotlight comes up. For
        // example, main 0.75, intermission 0, TV share 0.1 and spot 0.5 give 0.35.
        float mainLightIntensity = Mathf.Clamp01((mainLightLevel-intermissionLevel)+ambientTvLightAmt-spotLightIntensity);

        // The TV tint counts only where the TV is brighter than the main level: TV 1 with main
        // 0.75 gives 0.25 before the remap.
        float rawTvLightIntensity = Mathf.Clamp01(LowerDepthsRiftTv.main.intensity-mainLightLevel);
        float tvLightIntensity = Lerp.Linear(0,1,rawTvLightIntensity,0.5f,0.5f);
        
        mainLight.color = Color.Lerp(overheadLightColor,tvLightColor,tvLightIntensity);
        
        mainLight.intensity = mainLightIntensity;
        // The ambient light follows the main light, scaled by 0.5 to 5 according to ambientBoost
        // and then by ambientLightFactor.
        ambientLight.intensity = mainLightIntensity*Mathf.Lerp(0.5f,5,ambientBoost)*ambientLightFactor;

        lightrigGlow.renderer.material.SetFloat("_Albedo",mainLightIntensity);
        jukeboxGlow.renderer.material.SetFloat("_Albedo",jukeboxLightLevel);
                
        // The spotlight adds to the backdrop and takes away from the outside level, so the outside
        // raw value can drop below 0.
        float rawBackdropLightIntensity = backdropLightLevel+spotLightIntensity;
        float rawOutsideLightIntensity = outsideLightLevel-spotLightIntensity;
        
        // The backdrop counts only where it beats the main light, and the outside level is then
        // added unclamped. For example, backdrop 1, spot 0, main 0.25 and outside 0.5 give 0.75 +
        // 0.5 = 1.25.
        backdropLight.intensity = Mathf.Clamp01(rawBackdropLightIntensity-mainLightIntensity)+rawOutsideLightIntensity;
       
        liquorStandShadow.renderer.material.SetFloat("_Alpha",baseShadowAlpha*mainLightIntensity);

        // Two-step blend: the first Lerp.Linear covers day to dusk over timeOfDay 0 to 0.5, and
        // the next covers dusk to night from 0.5 on.
        Color tempColor = Color.Lerp(dayLightColor,duskLightColor,Lerp.Linear(0f,1f,timeOfDay,0f,0.5f));
        tempColor = Color.Lerp(tempColor,nightLightColor,Lerp.Linear(0f,1f,timeOfDay,0.5f,0.5f));
        
        // The colour repeats the intensity split. The backdrop colour appears where the backdrop
        // beats the main light. The outside tint fades as the backdrop rises and goes to black as
        // the main light reaches 1.
        backdropLight.color = backdropLightColor*Mathf.Clamp01(rawBackdropLightIntensity-mainLightIntensity);
        backdropLight.color += Color.Lerp(tempColor*(rawOutsideLightIntensity*Mathf.Lerp(0.5f,0f,rawBackdropLightIntensity)),Color.black,mainLightIntensity);
        
        //calculate outside glows
        outsideGlowLeft.renderer.material.SetColor("_Color",(tempColor*rawOutsideLightIntensity)+(trafficLightColor*outsideTrafficLevel*Lerp.Linear(1,0,outsideTrafficPan,0,1)));
        // Both glows get the same time-of-day tint; only the traffic colour is split between them
        // by the pan.
        outsideGlowRight.renderer.material.SetColor("_Color",(tempColor*rawOutsideLightIntensity)+(trafficLightColor*outsideTrafficLevel*Lerp.Linear(0,1,outsideTrafficPan,0,1)));

        // Albedo uses the same split as the colours, so glow brightness follows a passing car.
        outsideGlowLeft.renderer.material.SetFloat("_Albedo",rawOutsideLightIntensity+outsideTrafficLevel*Lerp.Linear(1,0,outsideTrafficPan,0,1));
        outsideGlowRight.renderer.material.SetFloat("_Albedo",rawOutsideLightIntensity+outsideTrafficLevel*Lerp.Linear(0,1,outsideTrafficPan,0,1));
        
        // Mathf.Lerp clamps its blend, so the noise keeps the light between 90% and 100% of its
        // level.
        float skeletonLightIntensity = skeletonLightLevel*Mathf.Lerp(0.9f,1,noise.Linear(Time.time*0.5f));
        // A fast sine adds a second 0.9-to-1 flicker, so together they keep the light between 81%
        // and 100% of skeletonLightLevel.
        skeletonLightIntensity *= Mathf.Lerp(0.9f,1,Mathf.Sin(Time.time*32)*0.5f+0.5f);
        skeletonLight.intensity = skeletonLightIntensity;
        // The light is disabled at exactly 0 and enabled above 0; a negative level leaves it as it
        // was.
        if(skeletonLightLevel == 0){
            if(skeletonLight.enabled){
                skeletonLight.enabled = false;
            }
        }else if(skeletonLightLevel > 0){
            if(!skeletonLight.enabled){
                skeletonLight.enabled = true;
            }
        }
    }
    
    /// <summary>
    /// Update fades the level to 1 over duration seconds, unless suppressSpotlight is set.
    /// </summary>
    public void SpotlightOn(float duration = 15){
        spotlightState = 1;
        spotlightTransitionDuration = duration;
    }
    
    /// <summary>
    /// State 2 still counts as used, so a later SetSpotlight fades off, moves the light, then fades
    /// back on.
    /// </summary>
    public void SpotlightOff(float duration = 5){
        spotlightState = 2;
        spotlightTransitionDuration = duration;
    }
    
    /// <summary>
    /// Unknown names are ignored. If the spotlight has been used, it fades off, moves, then fades
    /// on again; if never used it is dark, so it moves to the new spot at once.
    /// </summary>
    public void SetSpotlight(string locationName,float offDuration=5, float onDuration=15){
        Transform newSpotlightLocation;
        spotlightLookup.TryGetValue(locationName, out newSpotlightLocation);
        if(newSpotlightLocation != null){
            spotlightLocation = newSpotlightLocation;
            if(spotlightState > 0){ 
                SpotlightOff(offDuration);
                // Update acts on this only after the off-fade has finished and the light has
                // moved.
                nextSpotlightState = 1;
                nextSpotlightDuration = onDuration;
            }else{
                spotLight.transform.position = spotlightLocation.position;
            }
        }
    }
    
    /// <summary>
    /// Each of the three traffic starters is dropped, not queued, while another traffic move is
    /// running.
    /// </summary>
    public void TrafficDriveby(){
        if(!trafficLightBusy){
            StartCoroutine(TrafficDrivebyCoroutine());
        }
    }
    
    public void TrafficArrive(){
        if(!trafficLightBusy){
            StartCoroutine(TrafficArriveCoroutine());
        }
    }

    public void TrafficLeave(){
        if(!trafficLightBusy){
            StartCoroutine(TrafficLeaveCoroutine());
        }
    }
            
    
    /// <summary>
    /// Picks left or right at random and raises the matching event, which the outdoor sound script
    /// plays. Time then runs from 0 to 1 at 0.25 per second, taking about 4 seconds.
    /// </summary>
    protected IEnumerator TrafficDrivebyCoroutine(){
        int direction = Random.value < 0.5f ? -1 : 1;
                
        float time = 0;
        float speed = 0.25f;
        
        trafficLightBusy = true;
        
        EventManager.TriggerEvent("drive-by-"+((direction == -1) ? "left" : "right"));
        
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*speed);
            
            // A raised-cosine pulse: 0 at the start and end, and 1 at time 0.5.
            outsideTrafficLevel = 1-(Mathf.Cos(time*Mathf.PI*2)*0.5f+0.5f);
            
            // Lerp.EaseInOut sweeps the pan from 1 to 0 for direction -1, and from 0 to 1
            // otherwise.
            if(direction < 0){
                outsideTrafficPan = Lerp.EaseInOut(1,0,time);
            }else{
                outsideTrafficPan = Lerp.EaseInOut(0,1,time);
            }
            
            // MoveTowards lands exactly on 1, so the equality test ends the loop after the final
            // values are set.
            if(time == 1){  break; }
            yield return null;
        }
        
        trafficLightBusy = false;
    }
    
    
    
    /// <summary>
    /// Time runs from 0 to 1 at 0.1 per second, taking about 10 seconds. Pan and level are both
    /// Lerp.Linear curves of that time, and the level is the product of two curves.
    /// </summary>
    protected IEnumerator TrafficArriveCoroutine(){
        float time = 0;
        float speed = 0.1f;
        
        trafficLightBusy = true;
        
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*speed);
            
            outsideTrafficPan = Lerp.Linear(0,1,time,0.15f,0.75f);
            
            outsideTrafficLevel = Lerp.Linear(0,1,time, 0,0.5f);
            outsideTrafficLevel *= Lerp.Linear(1,0,time,0.95f,0.05f);
            
            if(time == 1){  break; }
            yield return null;
        } 
        trafficLightBusy = false;
        yield return null;
    }
    
    /// <summary>
    /// Uses the same curves as the arrival, with time run from 1 down to 0, so the arrival plays in
    /// reverse.
    /// </summary>
    protected IEnumerator TrafficLeaveCoroutine(){
        float time = 1;
        float speed = 0.1f;
        
        trafficLightBusy = true;
        
        while(true){
            time = Mathf.MoveTowards(time, 0, Time.deltaTime*speed);
            
            outsideTrafficPan = Lerp.Linear(0,1,time,0.15f,0.75f);
            
            outsideTrafficLevel = Lerp.Linear(0,1,time, 0,0.5f);
            outsideTrafficLevel *= Lerp.Linear(1,0,time,0.95f,0.05f);

            if(time == 0){  break; }
            yield return null;
        } 
        trafficLightBusy = false;
        yield return null;
    }
    
    /// <summary>
    /// Debug hooks, called from Update only when testing is on. The T, Y and U keys start the three
    /// traffic moves, and MIDI controllers 0 to 7 each overwrite one level.
    /// </summary>
    public void UpdateTesting(){
        if(Input.GetKeyDown(KeyCode.T)){
            TrafficDriveby();
        }
        if(Input.GetKeyDown(KeyCode.Y)){
            TrafficArrive();
        }
        if(Input.GetKeyDown(KeyCode.U)){
            TrafficLeave();
        }

        // Skipped when no MIDI controller object exists. Only controllers flagged active change
        // anything, so untouched knobs leave the scripted values alone.
        if(MidiControl.main != null){
            if(MidiControl.main.cc[0].active){
                mainLightLevel = MidiControl.main.cc[0].value;
            }
            if(MidiControl.main.cc[1].active){
                LowerDepthsRiftTv.main.intensity = MidiControl.main.cc[1].value;
            }
            if(MidiControl.main.cc[2].active){
                jukeboxLightLevel = MidiControl.main.cc[2].value;
            }
            if(MidiControl.main.cc[3].active){
                backdropLightLevel = MidiControl.main.cc[3].value;
            }
            if(MidiControl.main.cc[4].active){
                outsideLightLevel = MidiControl.main.cc[4].value;
            }
            if(MidiControl.main.cc[5].active){
                spotlightLevel = MidiControl.main.cc[5].value;
            }
            if(MidiControl.main.cc[6].active){
                intermissionLevel = MidiControl.main.cc[6].value;
            }
            if(MidiControl.main.cc[7].active){
                timeOfDay = MidiControl.main.cc[7].value;
            }
        }

    }
}
