/*
 * Hides the renderer, then shows it after pauseLength, hides it again after twice that, and loads
 * "LowerDepthsRift" after one more pause. With the default of 2, the load happens at 8 seconds.
 */
using UnityEngine;
using System.Collections;

public class LowerDepthsRiftTitleScene : MonoBehaviour
{
    public float pauseLength = 2.0f;

    private void Start()
    {
        renderer.enabled = false;

        StartCoroutine(DisplayText());
    }

    private IEnumerator DisplayText()
    {
        yield return new WaitForSeconds(pauseLength);

        renderer.enabled = true;

        yield return new WaitForSeconds(pauseLength * 2.0f);

        renderer.enabled = false;

        yield return new WaitForSeconds(pauseLength);

        Application.LoadLevel("LowerDepthsRift");
    }
}
