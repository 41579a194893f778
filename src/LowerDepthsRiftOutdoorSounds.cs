/*
 * Plays the outdoor ambience for each act, plus drive-by clips, all in response to named events.
 * begin-act picks the current act's clip and fades it in, and end-act fades it out. While an act
 * runs and no fade is active, Update drifts the volume toward 0 when the jukebox has focus and
 * back to the starting volume otherwise.
 */
using UnityEngine;
using System.Collections;

public class LowerDepthsRiftOutdoorSounds : MonoBehaviour {
    public AudioClip[] ambienceClips;
    public float fadeInLength;
    public float fadeOutLength;
    
    public AudioClip driveLeft;
    public AudioClip driveRight;
    
    private bool fading;
    private bool jukeboxFocus;
    private bool actRunning;
    
    /// <summary>
    /// The AudioSource volume as it stood at Start; fades and drifts treat it as full volume.
    /// </summary>
    private float maxVolume;

	private void Start () {
        EventManager.AddEventListener("begin-act", BeginActSound);
        EventManager.AddEventListener("end-act", EndActSound);
        
        EventManager.AddEventListener("sound-focus-jukebox", FocusJukebox);
        EventManager.AddEventListener("end-sound-focus-jukebox", EndFocusJukebox);
        
        EventManager.AddEventListener("drive-by-left", DriveByLeft);
        EventManager.AddEventListener("drive-by-right", DriveByRight);
        
        maxVolume = audio.volume;
	}
	
	private void Update () {
        // While a fade runs, Update leaves the volume alone so the two do not fight.
        if(!fading && actRunning){
            if(jukeboxFocus){
                // Lerp by deltaTime*0.1 closes roughly a tenth of the remaining gap each second,
                // so the change is gradual and has no fixed length.
                audio.volume = Mathf.Lerp(audio.volume,0,Time.deltaTime*0.1f);
            }else{
                audio.volume = Mathf.Lerp(audio.volume,maxVolume,Time.deltaTime*0.1f);
            }
        }
	}
    
    private void BeginActSound(){
        // Act numbers count from 1 into ambienceClips; acts above 4 start no new clip.
        if(LowerDepthsRiftDialogManager.main.currentAct <= 4){
            audio.clip = ambienceClips[LowerDepthsRiftDialogManager.main.currentAct-1];
            audio.Play();
            actRunning = true;
            StartCoroutine(FadeAudio(0,maxVolume,fadeInLength));
        }
    }
    
    private void EndActSound(){
        actRunning = false;
        StartCoroutine(FadeAudio(maxVolume,0,fadeOutLength));
    }
    
    private void FocusJukebox(){
        jukeboxFocus = true;
    }
    
    private void EndFocusJukebox(){
        jukeboxFocus = false;
    }
    
    IEnumerator FadeAudio(float start, float end, float duration){
        fading = true;
        float elapsed = 0;
        while(elapsed < duration){
            audio.volume = Mathf.Lerp(start,end,elapsed/duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // The end value is set outright, because the loop stops before elapsed/duration reaches 1.
        audio.volume = end;
        fading = false;
    }
    
    void DriveByLeft(){ AudioManager.PlayClip(driveLeft, false, 0.4f); }
    
    void DriveByRight(){ AudioManager.PlayClip(driveRight, false, 0.4f); }
}
