/*
 * Provides debug keys that set the dialog act and fire events, plus a scripted lighting intro. The
 * keys work only while debug is true. Q fires "begin-act", keys 1 to 4 set currentAct and fire
 * "end-act", and key 5 sets act 4 and fires "skeleton-enters". IntroLighting has to be started as
 * a coroutine. It starts in darkness, then fades in the outside light, the main light and finally
 * the TV and jukebox, with three-second pauses in between, and ends by firing "begin-act".
 */
using UnityEngine;
using System.Collections;

public class LowerDepthsRiftTest : MonoBehaviour
{
    public bool debug;

    public void Start()
    {

    }

    public void Update()
    {
        if (debug)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                EventManager.TriggerEvent("begin-act");
            }

            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // currentAct is assigned before the event fires, so any listener that reads it
                // during the event sees the chosen act.
                LowerDepthsRiftDialogManager.main.currentAct = 1;
                EventManager.TriggerEvent("end-act");
            }

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                LowerDepthsRiftDialogManager.main.currentAct = 2;
                EventManager.TriggerEvent("end-act");
            }

            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                LowerDepthsRiftDialogManager.main.currentAct = 3;
                EventManager.TriggerEvent("end-act");
            }

            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                LowerDepthsRiftDialogManager.main.currentAct = 4;
                EventManager.TriggerEvent("end-act");
            }

            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                // Key 5 keeps act 4 but fires "skeleton-enters" instead of "end-act".
                LowerDepthsRiftDialogManager.main.currentAct = 4;
                EventManager.TriggerEvent("skeleton-enters");
            }
        }
    }

    public IEnumerator IntroLighting()
    {
        // Begin in darkness.
        LowerDepthsRiftTv.main.intensity = 0.0f;
        LowerDepthsRiftLighting.main.mainLightLevel = 0.0f;
        LowerDepthsRiftLighting.main.jukeboxLightLevel = 0.0f;
        LowerDepthsRiftLighting.main.outsideLightLevel = 0.0f;

        float time = 0.0f;

        // Fade slowly into outside lighting.
        while (true)
        {
            // At 0.1 per second, the outside light takes about ten seconds to reach full level.
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 0.1f);
            LowerDepthsRiftLighting.main.outsideLightLevel = time;

            if (time == 1.0f) { break; }

            yield return null;
        }

        yield return new WaitForSeconds(3.0f);

        // Fade quickly into inside lights.
        time = 0.0f;

        while (true)
        {
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 0.2f);
            // The main light peaks at 0.5, which it reaches after about five seconds.
            LowerDepthsRiftLighting.main.mainLightLevel = time * 0.5f;

            if (time == 1.0f) { break; }

            yield return null;
        }

        yield return new WaitForSeconds(3.0f);

        // Fade in TV and jukebox.
        time = 0.0f;

        while (true)
        {
            // At 5 per second, the TV and jukebox come up in about a fifth of a second.
            time = Mathf.MoveTowards(time, 1.0f, Time.deltaTime * 5.0f);
            LowerDepthsRiftTv.main.intensity = time;
            LowerDepthsRiftLighting.main.jukeboxLightLevel = time;

            if (time == 1.0f) { break; }

            yield return null;
        }

        EventManager.TriggerEvent("begin-act");

        yield return null;
    }
}
