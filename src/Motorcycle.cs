/*
 * Swaps the solid spokes for transparent ones plus a blur mesh once the blur amount passes 0.01,
 * switching renderers only on the frame it crosses, tracked by isBlurred. Each frame it also
 * places a glare object on the headlight, turns it to the camera, and sets its brightness from how
 * directly the headlight faces the camera.
 */
using UnityEngine;

public class Motorcycle : MonoBehaviour {
    public Transform[] spokesSolid;
    public Transform[] spokesTransparent;
    public Transform blur;
    public Transform spokeBlurHandle;
    public Transform glare;
    public Transform headlight;

    public Transform currentCamera;

    public bool manualBlur;

    [HideInInspector]
    public float blurAmount;

    protected bool isBlurred;
    protected float initialSpokeBlurHandleY;

    public void Start()
    {
        initialSpokeBlurHandleY = spokeBlurHandle.localPosition.y;
    }

    public void LateUpdate()
    {
        float blurAmount;

        if (manualBlur)
            blurAmount = this.blurAmount;
        else
            blurAmount = this.blurAmount = (spokeBlurHandle.localPosition.y - initialSpokeBlurHandleY)/0.2f;

        if (blurAmount > 0.01f && !isBlurred) {
            foreach (Transform t in spokesSolid) {
                t.renderer.enabled = false;
            }

            foreach (Transform t in spokesTransparent) {
                t.renderer.enabled = true;
            }

            blur.renderer.enabled = true;
        }

        if (blurAmount < 0.01f && isBlurred) {
            foreach (Transform t in spokesSolid) {
                t.renderer.enabled = true;
            }

            foreach (Transform t in spokesTransparent) {
                t.renderer.enabled = false;
            }

            blur.renderer.enabled = false;
        }

        isBlurred = blurAmount > 0.01f;

        if (isBlurred) {
            // Blur and transparent spokes cross-fade: an amount of 0.3 gives the blur alpha 0.3
            // and the spokes 0.7.
            blur.renderer.material.SetFloat("_Alpha", blurAmount);

            foreach (Transform t in spokesTransparent) {
                t.renderer.material.SetFloat("_Alpha", 1f-blurAmount);
            }
        }

        glare.position = headlight.position;
        glare.LookAt(currentCamera.position);

        // The angle is 0 when the headlight points straight at the camera; divided by 180, it
        // reaches 0.2, the top of the range given to Lerp.Linear, at 36 degrees.
        float albedo = Lerp.Linear(1f, 0f, Vector3.Angle(headlight.forward, -currentCamera.forward)/180f, 0f, 0.2f);

        glare.renderer.material.SetFloat("_Albedo", albedo);
    }
}
