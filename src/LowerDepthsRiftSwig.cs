/*
 * Plays a character's "Swig" animation and suspends its point of interest while the animation
 * runs. The static Swig starts the coroutine on every loaded instance whose actorName matches.
 * Start picks the animation state whose name ends in "Swig", places it on layer 50, and optionally
 * restricts it to mixingTransform.
 */
using UnityEngine;
using System;
using System.Collections;

public class LowerDepthsRiftSwig : MonoBehaviour
{
    public string actorName;
    public Transform mixingTransform;

    protected CharacterPointOfInterest poi;

    protected AnimationState swigAnim;

    public static void Swig(string actorName)
    {
        // This scans the scene for instances on every call, and more than one instance can match
        // the same actor.
        foreach (LowerDepthsRiftSwig swig in FindObjectsOfType(typeof(LowerDepthsRiftSwig)) as LowerDepthsRiftSwig[])
        {
            if (swig.actorName == actorName)
            {
                swig.Swig();
            }
        }
    }

    public void Awake()
    {
        poi = GetComponent<CharacterPointOfInterest>();
    }

    public void Start()
    {
        foreach (AnimationState state in animation)
        {
            // If several states end in "Swig", the last one enumerated is used.
            if (state.name.EndsWith("Swig")) { swigAnim = state; }
        }

        swigAnim.layer = 50;

        if (mixingTransform != null)
        {
            swigAnim.AddMixingTransform(mixingTransform);
        }
    }

    public void Swig()
    {
        StartCoroutine(SwigCoroutine());
    }

    public IEnumerator SwigCoroutine()
    {
        // Resetting weight and time makes each swig replay from the beginning.
        swigAnim.weight = 0.0f;
        swigAnim.normalizedTime = 0.0f;
        swigAnim.enabled = true;
        poi.disabled = true;

        while (true)
        {
            // The weight is the product of two Lerp.Linear terms on the clip's own normalized
            // time. The first starts from 0 and the second ends at 0, so the swig blends in and
            // out.
            swigAnim.weight = Lerp.Linear(0.0f, 1.0f, swigAnim.normalizedTime, 0.0f, 0.1f);
            swigAnim.weight *= Lerp.Linear(1.0f, 0.0f, swigAnim.normalizedTime, 0.9f, 0.1f);

            // The loop relies on the enabled clip advancing normalizedTime itself, and it ends
            // once that reaches 1.
            if (swigAnim.normalizedTime >= 1.0f) { break; }

            yield return null;
        }

        swigAnim.enabled = false;
        poi.disabled = false;
    }
}
