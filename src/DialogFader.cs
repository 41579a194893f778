/*
 * Drives a darkening overlay from named events. Each event sets a start opacity, a target opacity
 * and a duration. LateUpdate lerps the opacity over the elapsed time and publishes its inverse as
 * DialogBox.overlayAlbedo. Update clamps the opacity, disables the renderer at zero and otherwise
 * pushes the opacity into the material's alpha.
 */
using UnityEngine;

public class DialogFader : MonoBehaviour {
	float opacity = 0;	
	bool suppressed = false;

	float startOpacity;
	float targetOpacity;
	float fadeStartTime;
	float fadeDuration = 5.0f;

	void Start () {
		EventManager.AddEventListener("dialog-darken-slow", delegate{
			startOpacity = 0;
			targetOpacity = 1;
			fadeDuration = 30.0f;
			fadeStartTime = Time.time;
			});
		EventManager.AddEventListener("dialog-darken-fast", delegate{
			startOpacity = 0;
			targetOpacity = 1;
			fadeDuration = 10.0f;
			fadeStartTime = Time.time;
		});
		EventManager.AddEventListener("dialog-darken-instant", delegate{
			// Setting all three values makes LateUpdate's lerp return 1 regardless of elapsed
			// time.
			opacity = startOpacity = targetOpacity = 1;
		});
		EventManager.AddEventListener("dialog-lighten-slow", delegate{
			startOpacity = 1;
			targetOpacity = 0;
			fadeDuration = 5.0f;
			fadeStartTime = Time.time;
		});
		EventManager.AddEventListener("dialog-lighten-fast", delegate{
			startOpacity = 1;
			targetOpacity = 0;
			fadeDuration = 2.0f;
			fadeStartTime = Time.time;
		});
		EventManager.AddEventListener("dialog-lighten-instant", delegate{
			opacity = startOpacity = targetOpacity = 0;
		});
	}

	public void Update () {
		opacity = Mathf.Max (opacity,0);
		opacity = Mathf.Min (opacity,1);
		// The suppressed flag makes the renderer toggle only when opacity crosses zero, not every
		// frame.
		if (opacity == 0 && !suppressed) {
			suppressed = true;
			renderer.enabled = false;
		}
		if (opacity > 0 && suppressed) {
			suppressed = false;
			renderer.enabled = true;
		}
		if (renderer.enabled) {
			renderer.material.SetFloat("_Alpha", opacity);
		}
	}

	void LateUpdate () {
		// For dialog-darken-fast started at time t, at t+5 the elapsed time is 5 of 10 seconds, so
		// opacity is 0.5; after 10 seconds it stays at 1.
		float currentFadeDuration = Mathf.Clamp(Time.time - fadeStartTime, 0.0f, fadeDuration);
		opacity = Mathf.Lerp(startOpacity, targetOpacity, currentFadeDuration/fadeDuration);
		DialogBox.overlayAlbedo = 1-opacity;
	}
}
