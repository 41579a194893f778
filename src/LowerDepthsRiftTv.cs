/*
 * Animates the brightness of a TV glow. Each frame, a fast flicker and a slow flutter are mapped
 * to 0.8 to 1.0 and multiplied together. The result is scaled by a scene luminance that CutScene
 * changes at random, and by intensity. The lighting's intermission level is then subtracted, and
 * the result is written to the glow material's "_Albedo".
 */
using UnityEngine;
using System;
using System.Collections;

public class LowerDepthsRiftTv : MonoBehaviour
{
    public static LowerDepthsRiftTv main;

    public Transform glow;

    [HideInInspector]
    public float finalIntensity;
    /// <summary>
    /// This is an external multiplier; IntroLighting, for example, fades it from 0 to 1.
    /// </summary>
    [HideInInspector]
    public float intensity = 1.0f;

    protected Noise1 flicker;
    protected Noise1 flutter;

    protected float sceneLuminance;

    protected float[] luminances;

    public void Awake()
    {
        if (!main)
        {
            main = this;
        }
    }

    public void Start()
    {
        flicker = new Noise1(2);
        flicker.samples[0] = 0.0f;
        flicker.samples[1] = 1.0f;

        flutter = new Noise1(32);

        luminances = new float[3];
        luminances[0] = 0.6f;
        luminances[1] = 0.8f;
        luminances[2] = 1.0f;

        StartCoroutine(CutScene());
    }

    public void Update()
    {
        float flickerValue = flicker.Linear(Time.time * 25.0f);
        float flutterMultiplier = flutter.Linear(Time.time * 0.1f);

        // Mathf.Lerp clamps its factor, so this product stays between 0.64 and 1.0 before scaling.
        finalIntensity = Mathf.Lerp(0.8f, 1.0f, flickerValue) * Mathf.Lerp(0.8f, 1.0f, flutterMultiplier);
        finalIntensity = finalIntensity * sceneLuminance * intensity;

        // The intermission level is subtracted after scaling, so it lowers the glow by a fixed
        // amount whatever the flicker is.
        finalIntensity -= LowerDepthsRiftLighting.main.intermissionLevel;

        glow.renderer.material.SetFloat("_Albedo", finalIntensity);
    }

    public IEnumerator CutScene()
    {
        while (true)
        {
            sceneLuminance = luminances[UnityEngine.Random.Range(0, 3)];

            // The integer overload of Random.Range excludes its maximum, so the wait is always 1
            // or 2 whole seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1, 3));
        }
    }
}
