/*
 * Sequences the play's lighting between acts by animating levels on LowerDepthsRiftLighting and
 * the TV and raising named events at set points. Start either goes dark or, in debug, raises
 * begin-act a frame later; it then wires start-intro, the three act ends and skeleton-enters to
 * coroutines. Each coroutine holds the spotlight off and steps values with Mathf.MoveTowards at
 * fixed rates until they land exactly on target. It then releases the spotlight and raises
 * begin-act, except the skeleton cue, which leaves the spotlight held off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LowerDepthsRiftLightingCues : MonoBehaviour {
    public static LowerDepthsRiftLightingCues main;
    
    public bool debug;
    
    public void Start(){
        if(debug){
            // The one-frame delay lets listeners that register in other scripts' Start methods be
            // in place before begin-act fires.
            StartCoroutine(TimeUtils.DelayOneFrame(()=>{ EventManager.TriggerEvent("begin-act"); }));
        }else{
            Darkness();
        }
        
        EventManager.AddEventListener("start-intro",()=>{ StartCoroutine(Intro()); });
        EventManager.AddEventListener("end-act-1",()=>{ StartCoroutine(EndAct1()); });
        EventManager.AddEventListener("end-act-2",()=>{ StartCoroutine(EndAct2()); });
        EventManager.AddEventListener("end-act-3",()=>{ StartCoroutine(EndAct3()); });
        EventManager.AddEventListener("skeleton-enters",()=>{ StartCoroutine(Skeleton()); });
    }
    
    /// <summary>
    /// The blackout sets the TV, main, jukebox and outside levels to 0 and holds the spotlight off.
    /// Backdrop and time of day are left unchanged.
    /// </summary>
    void Darkness(){
        LowerDepthsRiftTv.main.intensity = 0;
        LowerDepthsRiftLighting.main.mainLightLevel = 0;
        LowerDepthsRiftLighting.main.jukeboxLightLevel = 0;
        LowerDepthsRiftLighting.main.outsideLightLevel = 0;
        LowerDepthsRiftLighting.main.suppressSpotlight = true;
    }
    
    
    
    protected IEnumerator Intro(){
        EventManager.TriggerEvent("audience-coughs");
        
        // Resets to the blackout so the fade-ups below always start from 0, whatever state came
        // before.
        LowerDepthsRiftTv.main.intensity = 0;
        LowerDepthsRiftLighting.main.mainLightLevel = 0;
        LowerDepthsRiftLighting.main.jukeboxLightLevel = 0;
        LowerDepthsRiftLighting.main.outsideLightLevel = 0;
        LowerDepthsRiftLighting.main.suppressSpotlight = true;
        
        //10 seconds
        float time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.1f);
            LowerDepthsRiftLighting.main.outsideLightLevel = time;
            
            if(time == 1){  break; } yield return null;
        }

        yield return new WaitForSeconds(3);
        
        // 5 seconds
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            // The main light comes up only to half; EndAct1 fades down from this 0.5.
            LowerDepthsRiftLighting.main.mainLightLevel = time*0.5f;
            
            if(time == 1){  break; } yield return null;
        }
        // A rate of 0.2 per second makes this a 5-second fade, followed by a 3-second hold.
        yield return new WaitForSeconds(3);
        
        time = 0;
        while(true){
            // A rate of 5 per second snaps the jukebox on in about 0.2 seconds.
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*5);
            LowerDepthsRiftLighting.main.jukeboxLightLevel = time;
            
            if(time == 1){  break; } yield return null;
        }
        
        // The spotlight is released only after every fade is done, just before the act begins.
        LowerDepthsRiftLighting.main.suppressSpotlight = false;
        EventManager.TriggerEvent("begin-act");
        yield return null;
    }
    
    
    /// <summary>
    /// Fades the main light from 0.5 to 0 over 5 seconds and raises setup-act-2 in the dark between
    /// two 2.5-second waits. It then switches the TV on in 0.2 seconds and, after 5 seconds, brings
    /// the main light up to 0.75.
    /// </summary>
    protected IEnumerator EndAct1(){
        LowerDepthsRiftLighting.main.suppressSpotlight = true;
        
        float time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.mainLightLevel = (1-time)*0.5f;
            
            if(time == 1){  break; } yield return null;
        }
        
        yield return new WaitForSeconds(2.5f);
        EventManager.TriggerEvent("setup-act-2");
        
        yield return new WaitForSeconds(2.5f);
        
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*5);
            LowerDepthsRiftTv.main.intensity = time;
            
            if(time == 1){  break; } yield return null;
        }
        
        // tv-on is raised only after the TV intensity has reached 1.
        EventManager.TriggerEvent("tv-on");
        
        yield return new WaitForSeconds(5f);
        
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.mainLightLevel = time*0.75f;
            
            if(time == 1){  break; } yield return null;
        }

        LowerDepthsRiftLighting.main.suppressSpotlight = false;
        EventManager.TriggerEvent("begin-act");
        
        yield return null;
    }
    
    /// <summary>
    /// Fades the main light down from 0.75 and switches the TV off quickly. It then moves timeOfDay
    /// from day to dusk, 0 to 0.5, over 5 seconds, raises the act-3 set-up events, waits 5 seconds
    /// and brings the main light back to 0.75.
    /// </summary>
    protected IEnumerator EndAct2(){
        LowerDepthsRiftLighting.main.suppressSpotlight = true;
        
        float time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.mainLightLevel = (1-time)*0.75f;
            
            if(time == 1){  break; } yield return null;
        }
        
        yield return new WaitForSeconds(2.5f);
        
        // tv-off is raised before the TV fade-down starts, unlike tv-on, which follows the
        // fade-up.
        EventManager.TriggerEvent("tv-off");
        
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*5);
            LowerDepthsRiftTv.main.intensity = 1-time;
            
            if(time == 1){  break; } yield return null;
        }
        
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.timeOfDay = Mathf.Lerp(0,0.5f,time);
            
            if(time == 1){  break; } yield return null;
        }
        
        EventManager.TriggerEvent("setup-act-3");
        EventManager.TriggerEvent("pearl-leaves");
        
        yield return new WaitForSeconds(5f);


        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.mainLightLevel = time*0.75f;
            
            if(time == 1){  break; } yield return null;
        }

        LowerDepthsRiftLighting.main.suppressSpotlight = false;
        EventManager.TriggerEvent("begin-act");
        
        yield return null;
    }
    
    /// <summary>
    /// Follows the same pattern, taking timeOfDay from dusk at 0.5 to night at 1. pearl-enters is
    /// raised once the room is dark, and the main light ends at full 1 rather than 0.75.
    /// </summary>
    protected IEnumerator EndAct3(){
        LowerDepthsRiftLighting.main.suppressSpotlight = true;

        
        float time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.mainLightLevel = (1-time)*0.75f;
            
            if(time == 1){  break; } yield return null;
        }
        
        EventManager.TriggerEvent("pearl-enters");

        yield return new WaitForSeconds(2.5f);


        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.timeOfDay = Mathf.Lerp(0.5f,1,time);
            
            if(time == 1){  break; } yield return null;
        }
        
        
        EventManager.TriggerEvent("setup-act-4");
        
        yield return new WaitForSeconds(2.5f);

        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            LowerDepthsRiftLighting.main.mainLightLevel = time;
            
            if(time == 1){  break; } yield return null;
        }

        LowerDepthsRiftLighting.main.suppressSpotlight = false;
        EventManager.TriggerEvent("begin-act");
        
        yield return null;
    }
    
    /// <summary>
    /// Records the play as finished in the game state. Over 5 seconds it trades the main and
    /// outside light for the backdrop, turns four characters toward the skeleton, then fades the
    /// skeleton light up over another 5 seconds.
    /// </summary>
    protected IEnumerator Skeleton(){
        
        GameStateManager.main.SetGameVar("finished-play","true",true);
        
        float time = 0;
        
        LowerDepthsRiftLighting.main.suppressSpotlight = true;
        
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            // All three levels follow one time value: at time 0.4 the main and outside levels are
            // 0.6 and the backdrop is 0.4.
            LowerDepthsRiftLighting.main.mainLightLevel = 1-time;
            LowerDepthsRiftLighting.main.outsideLightLevel = 1-time;
            LowerDepthsRiftLighting.main.backdropLightLevel = time;
            
            if(time == 1){  break; } yield return null;
        }
        
        EventManager.TriggerEvent("setup-skeleton");
        
        LowerDepthsRiftAttn.main.Look("harry","skeleton");
        LowerDepthsRiftAttn.main.Look("rosa","skeleton");
        LowerDepthsRiftAttn.main.Look("lawrence","skeleton");
        LowerDepthsRiftAttn.main.Look("evelyn","skeleton");
        
        time = 0;
        while(true){
            time = Mathf.MoveTowards(time, 1, Time.deltaTime*0.2f);
            // Once this is above 0, LowerDepthsRiftLighting enables the skeleton light and adds
            // its flicker.
            LowerDepthsRiftLighting.main.skeletonLightLevel = time;
            
            if(time == 1){  break; } yield return null;
        }
        
        yield return null;
    }  
}
