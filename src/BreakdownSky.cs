/*
 * Dims the backlight and raises the sky albedo according to how closely the camera's level heading
 * lines up with the world Z axis, facing either way.
 */
using UnityEngine;

public class BreakdownSky : MonoBehaviour
{
    public Transform cameraTransform;

    public Transform skyTransform;
    
    public Light backlight;
    
    public void Update()
    {
        Vector3 forward = cameraTransform.forward;
        forward.y = 0.0f;
        forward.Normalize();

        Vector3 axis = Vector3.forward;
        
        // The absolute value makes facing +Z and -Z the same: both give dot 1, and looking along X
        // gives 0.
        float dot = Mathf.Abs(Vector3.Dot(forward, axis));
        
        backlight.intensity = Lerp.Linear(2.0f, 0.5f, dot, 0.8f, 0.2f);
        
        skyTransform.renderer.material.SetFloat("_Albedo", Lerp.Linear(0.0f, 1.0f, dot, 0.9f, 0.1f));
    }
}
