/*
 * Flashes four barrier lights as two independent pairs, each alternating right and left. Each
 * coroutine switches sides every alternateRate seconds, plays that side's sound and sets its
 * intensity to 2. Update decays all four intensities by 2 per second and writes them to the lamp
 * and glow materials. Lamps are clamped between 0.2 and 1, so they never go fully dark: after a
 * flash a lamp stays at full until 0.5 s and reaches the 0.2 floor at 0.9 s. Glows use 0–1 and
 * reach zero at 1.0 s.
 */
using UnityEngine;
using System.Collections;

public class BureauBarrierLights : MonoBehaviour
{
    public Transform light1;
    public Transform light2;
    public Transform light3;
    public Transform light4;
    
    public Transform lightGlow1;
    public Transform lightGlow2;
    public Transform lightGlow3;
    public Transform lightGlow4;
    
    public float alternateRate1;
    public float alternateRate2;

    public AudioSource audioLeftOne;
    public AudioSource audioLeftTwo;
    public AudioSource audioRightOne;
    public AudioSource audioRightTwo;

    protected float intensity1;
    protected float intensity2;
    protected float intensity3;
    protected float intensity4;
    
    [HideInInspector]
    public float multiplier = 1.0f;
    
    public void Start()
    {
        StartCoroutine(Alternate1());
        StartCoroutine(Alternate2());
    }
    
    public void Update()
    {
        intensity1 = Mathf.MoveTowards(intensity1, 0.0f, Time.deltaTime * 2.0f);
        intensity2 = Mathf.MoveTowards(intensity2, 0.0f, Time.deltaTime * 2.0f);
        intensity3 = Mathf.MoveTowards(intensity3, 0.0f, Time.deltaTime * 2.0f);
        intensity4 = Mathf.MoveTowards(intensity4, 0.0f, Time.deltaTime * 2.0f);
        
        // The 0.2 floor keeps each lamp faintly lit between flashes.
        light1.renderer.material.SetFloat("_Albedo", Mathf.Clamp(intensity1, 0.2f, 1.0f));
        light2.renderer.material.SetFloat("_Albedo", Mathf.Clamp(intensity2, 0.2f, 1.0f));
        light3.renderer.material.SetFloat("_Albedo", Mathf.Clamp(intensity3, 0.2f, 1.0f));
        light4.renderer.material.SetFloat("_Albedo", Mathf.Clamp(intensity4, 0.2f, 1.0f));
        
        // Unlike the lamp, the glow fades all the way out.
        lightGlow1.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(intensity1));
        lightGlow2.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(intensity2));
        lightGlow3.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(intensity3));
        lightGlow4.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(intensity4));
    }

    public IEnumerator Alternate1()
    {   
        int i = 0;
        
        while(true)
        {
            // i starts at 0, so the right side (intensity2) flashes first, then the left, and so
            // on.
            if(i % 2 > 0)
            {
                audioLeftOne.Play();
                intensity1 = 2.0f;
            }
            else
            {
                audioRightOne.Play();
                intensity2 = 2.0f;
            }
            
            i++;
            
            yield return new WaitForSeconds(alternateRate1);
        }
    }

    public IEnumerator Alternate2()
    {
        int i = 0;
        
        while(true)
        {
            // Same alternation as the first pair, but on its own rate, so the two pairs drift
            // relative to each other.
            if(i % 2 > 0)
            {
                audioLeftTwo.Play();
                intensity3 = 2.0f;
            }
            else
            {
                audioRightTwo.Play();
                intensity4 = 2.0f;
            }
            
            i++;
            
            yield return new WaitForSeconds(alternateRate2);
        }
    }
}
