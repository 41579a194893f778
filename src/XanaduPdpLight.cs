/*
 * Blinks the material's _Emit between zero and baseEmit, rate cycles per second, almost as a
 * square wave.
 */
using UnityEngine;

public class XanaduPdpLight : MonoBehaviour {

	public float rate;
	public float baseEmit;
	
	public void Update()
	{
		// Multiplying the sine by 100 before clamping saturates the positive half to 1 and zeroes
		// the negative half.
		float intensity = Mathf.Clamp01(Mathf.Sin(Time.time * rate * Mathf.PI * 2.0f) * 100.0f);

		renderer.material.SetFloat("_Emit", baseEmit * intensity);
	}
}
