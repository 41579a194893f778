/*
 * Shakes the truck body slightly along local Z and blinks the hazard lights. A coroutine sets the
 * intensity to 1 every 1/hazardsTimeScale seconds, and Update decays it at hazardsTimeScale per
 * second. Because the albedo is the intensity doubled and clamped, the lights stay full for about
 * the first half of each interval and then fade out.
 */
using UnityEngine;
using System.Collections;

public class BreakdownTruck : MonoBehaviour
{
    public Transform body;
    public Transform hazards;
    
    protected Noise1 noise1;
    
    protected float hazardIntensity;
    public float hazardsTimeScale = 1.0f;
    
    public void Start()
    {
        noise1 = new Noise1(2);
        noise1.samples[0] = 0.0f;
        noise1.samples[1] = 1.0f;

        StartCoroutine(Hazards());
    }
    
    public void Update()
    {
        // A value of 0 maps to -1 and 1 maps to +1; multiplied by 0.01, that is the body's offset
        // on local Z.
        float jitter = noise1.Linear(Time.time * 8.0f) * 2.0f - 1.0f;
    
        body.localPosition = new Vector3(0.0f, 0.0f, jitter * 0.01f);
        
        hazardIntensity = Mathf.MoveTowards(hazardIntensity, 0.0f, Time.deltaTime * hazardsTimeScale);
        
        hazards.renderer.material.SetFloat("_Albedo", Mathf.Clamp01(hazardIntensity * 2.0f));
    }
    
    public IEnumerator Hazards()
    {
        while(true)
        {
            // Blink them in a single frame.
            hazardIntensity = 1.0f;
            
            yield return new WaitForSeconds(1.0f / hazardsTimeScale);
        }
    }
}
