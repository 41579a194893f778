/*
 * Spotlights a named location after the cursor has stayed over this area for one second, and
 * switches the spotlight off three seconds after the cursor leaves. If disableOnEvent names an
 * event, that event turns the light off when the cursor is inside or the light is on, and then
 * disables the component.
 */
using UnityEngine;

public class LowerDepthsRiftSpotlitArea : MonoBehaviour
{
    public string spotlightLocation;
    public string disableOnEvent = string.Empty;

    protected bool spotlightSet;
    protected bool havePlayer;

    protected float startTimeout;
    protected float endTimeout;

    private void Start()
    {
        // With the default empty string, no event is listened for.
        if (disableOnEvent != string.Empty)
        {
            EventManager.AddEventListener(disableOnEvent, () =>
            {
                if (havePlayer || spotlightSet)
                {
                    LowerDepthsRiftLighting.main.SpotlightOff(5.0f);
                }

                enabled = false;
            });
        }
    }

    public void OnCursorEnter()
    {
        // Disabling the component stops Unity from calling Update, and this guard also keeps
        // cursor callbacks from changing the state.
        if (!enabled) { return; }

        havePlayer = true;

        // Each entry resets both countdowns. Re-entering restarts the one-second delay and gives
        // the light a fresh three-second hold.
        startTimeout = 1.0f;
        endTimeout = 3.0f;
    }

    public void OnCursorExit()
    {
        if (!enabled) { return; }

        havePlayer = false;
    }

    public void Update()
    {
        if (havePlayer && !spotlightSet)
        {
            startTimeout = Mathf.MoveTowards(startTimeout, 0.0f, Time.deltaTime);

            if (startTimeout == 0.0f && !spotlightSet)
            {
                LowerDepthsRiftLighting.main.SpotlightOn(15.0f);
                LowerDepthsRiftLighting.main.SetSpotlight(spotlightLocation, 5.0f, 15.0f);
                spotlightSet = true;
            }
        }

        // The off countdown runs only while the light is on and the cursor is away. If the cursor
        // comes back before it reaches zero, the light stays on.
        if (spotlightSet && !havePlayer)
        {
            endTimeout = Mathf.MoveTowards(endTimeout, 0.0f, Time.deltaTime);

            if (endTimeout == 0.0f)
            {
                LowerDepthsRiftLighting.main.SpotlightOff(5.0f);
                spotlightSet = false;
            }
        }
    }
}
