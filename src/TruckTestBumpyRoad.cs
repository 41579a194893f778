/*
 * Bobs this object's y using noise, offset per instance and scaled by magnitude. noise is static
 * and is replaced in every instance's Start, so all instances read the last one created.
 */
using UnityEngine;

public class TruckTestBumpyRoad : MonoBehaviour
{
	public static Noise1 noise;
	
	public float offset;
	
	public float magnitude = 0.05f;
	
	public void Start()
	{
		noise = new Noise1(256);
	}

	public void Update()
	{
		Vector3 p = transform.position;
		p.y = noise.Cosine(Time.time * 0.01f + offset) * magnitude;
		transform.position = p;
	}
}
