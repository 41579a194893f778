/*
 * Covers the screen with a black texture whose opacity the coroutines set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFader : MonoBehaviour {
    public Texture2D blackTexture;
    float alpha;
    private void OnGUI()
    {
        // GUI.color tints the drawn texture, so alpha 0 leaves the screen clear and 1 black.
        GUI.color = new Color(0.0f, 0.0f, 0.0f, alpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
    }

    public IEnumerator FadeIn(float duration) {
        // The screen is held fully black for the duration and then cleared at once.
        alpha = 1;
        float timePassed = 0;
        while(timePassed < duration) {
            timePassed += Time.deltaTime;
            yield return null;
        }
        alpha = 0;
        yield return null;
    }

    public IEnumerator FadeOut(float duration) {
        // Goes black at once and takes no time.
        alpha = 1;
        yield return null;
    }
}
