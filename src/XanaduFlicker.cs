/*
 * Flickers the material's _Albedo between baseAlbedo and baseAlbedo+0.1 at the given speed.
 */
using UnityEngine;

public class XanaduFlicker : MonoBehaviour {

	public float speed;
	public float baseAlbedo;

	public void Update()
	{
		renderer.material.SetFloat("_Albedo", baseAlbedo - (Mathf.Sin(Time.time * speed) * 0.5f - 0.5f) * 0.1f );
	}
}
