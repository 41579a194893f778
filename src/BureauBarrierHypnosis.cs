/*
 * Once the player has stayed inside the trigger for waitTime seconds, fades in the hypno click
 * clip over 15 s while fading out the sounds tagged "clicks". After 36 s it fades those tagged
 * sounds back in. It fires once per component, because triggered is never cleared.
 */
using UnityEngine;
using System.Collections;

public class BureauBarrierHypnosis : MonoBehaviour
{
    public AudioClip hypnoClickClip;
    
    private float timer;
    private bool triggered;
    private bool havePlayer;
    public float waitTime = 1.0f;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            havePlayer = true;
            
            // Entering restarts the wait, so leaving and coming back needs a full waitTime again.
            timer = 0.0f;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            havePlayer = false;
        }
    }
    
    void Update()
    {
        if(havePlayer && !triggered)
        {
            timer += Time.deltaTime;
            
            if(timer >= waitTime)
            {
                // DoHypnosis sets triggered before its first yield, and that part runs inside
                // StartCoroutine, so later frames cannot start a second copy.
                StartCoroutine("DoHypnosis");
            }
        }
    }
    
    IEnumerator DoHypnosis()
    {
        triggered = true;
    
        Debug.Log("hypno start");
        
        PlayingSound hypnoPlayer = AudioManager.PlayClip(hypnoClickClip, false, 1.0f);
        hypnoPlayer.Volume = 0.0f;
        
        float fadeDuration = 15.0f;
        
        StartCoroutine(hypnoPlayer.FadeIn(fadeDuration));
        
        AudioManager.FadeOutTag("clicks", fadeDuration, false);
        
        // 51 − 15 = 36 s after the fades begin.
        yield return new WaitForSeconds(51.0f - fadeDuration);
        
        Debug.Log("hypno end");
        
        AudioManager.FadeInTag("clicks", fadeDuration, false);
    }
}
