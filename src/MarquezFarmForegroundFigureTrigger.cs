/*
 * Holds the foreground figure's clip paused. While the player is inside the trigger, it restarts
 * the clip at half speed after a random 30 to 60 second wait, and re-arms the wait each time.
 */
using UnityEngine;

public class MarquezFarmForegroundFigureTrigger : MonoBehaviour
{
    protected AnimationState anim;
    protected bool havePlayer;
    protected float timeout;
    protected Transform weaverBody;

    public void Start()
    {
        anim = transform.Find("/ForegroundFigure").animation["MarquezFarmForegroundFigure"];
        anim.speed = 0f;
        anim.weight = 1f;
        anim.enabled = true;
        weaverBody = transform.Find("/ForegroundFigure/WeaverBody");
    }

    public void Update()
    {
        if (havePlayer)
        {
            // MoveTowards stops exactly at 0, so the equality test below is reliable; a
            // Random.value of 0.5 gives a 45-second wait.
            timeout = Mathf.MoveTowards(timeout, 0f, Time.deltaTime);
            if (timeout == 0f)
            {
                anim.speed = 0.5f;
                timeout = Mathf.Lerp(30f, 60f, Random.value);
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            havePlayer = true;
            weaverBody.renderer.enabled = true;
            timeout = Mathf.Lerp(30f, 60f, Random.value);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            havePlayer = false;
            weaverBody.renderer.enabled = true;
        }
    }
}
