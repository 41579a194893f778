/*
 * Layers a horse's idle, neck grazing, tail wag and random tail flicks. Mixing transforms limit
 * grazing to the neck and the tail clips to the tail bones, so they play over the full-body idle.
 * Idle waits offset seconds before starting its three clips in step, which staggers horses that
 * share this script.
 */
using UnityEngine;
using System.Collections;

public class MarquezFarmHorse : MonoBehaviour
{
    public float offset;
    public float speed;
    
    protected AnimationState idle;
    protected AnimationState grazing;
    protected AnimationState tailwag;
    protected AnimationState tailflick1;
    protected AnimationState tailflick2;
    protected Transform neck1;
    protected Transform tail1;

	public void Start()
    {
        idle = animation["MarquezHorseIdle"];
        grazing = animation["MarquezHorseGrazing"];
        tailwag = animation["MarquezHorseTailwag"];
        tailflick1 = animation["MarquezHorseTailflick1"];
        tailflick2 = animation["MarquezHorseTailflick2"];
        neck1 = transform.Find("HorseArmature/Root/Torso/Neck1");
        tail1 = transform.Find("HorseArmature/Root/Hip/Tail1");

        grazing.layer = 2;
        tailwag.layer = 3;
        tailflick1.layer = 4;
        tailflick2.layer = 4;
        // Tail flicks run at half speed; speed scales only grazing and tail wag, not idle.
        tailflick1.speed = 2f/4f;
        tailflick2.speed = 2f/4f;
        grazing.speed = speed;
        tailwag.speed = speed;

        grazing.AddMixingTransform(neck1);
        tailwag.AddMixingTransform(tail1);
        tailflick1.AddMixingTransform(tail1);
        tailflick2.AddMixingTransform(tail1);

        // The flick loop starts at once, without the offset wait.
        StartCoroutine(Idle());
        StartCoroutine(TailFlick());
    }

    public IEnumerator Idle()
    {
        yield return new WaitForSeconds(offset);
        animation.Play("MarquezHorseIdle");
        animation.Play("MarquezHorseGrazing");
        animation.Play("MarquezHorseTailwag");
        idle.normalizedTime = 0f;
        grazing.normalizedTime = 0f;
        tailwag.normalizedTime = 0f;
    }

    public IEnumerator TailFlick()
    {
        while (true)
        {
            string animName = Random.value < 0.5f ?
                "MarquezHorseTailflick1" : "MarquezHorseTailflick2";
            animation.Play(animName);
            // Play brings the flick to full weight, then Blend fades it to zero over one second,
            // so each flick dies away within the following 2 to 5 second wait.
            animation.Blend(animName, 0f, 1f);
            yield return new WaitForSeconds(Mathf.Lerp(2f, 5f, Random.value));
        }
    }
}
