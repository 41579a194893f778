/*
 * Shakes the motorcycle body within ±0.01 on z and turns the parent 180 degrees about z while the
 * player is at negative z.
 */
using UnityEngine;

public class HotmkMotorcycle : MonoBehaviour
{
	public Transform body;

	protected Noise1 noise1;

	public void Start()
	{
		noise1 = new Noise1(2);
		noise1.samples[0] = 0;
		noise1.samples[1] = 1;
	}

	public void Update()
	{
		float shakeZ = (noise1.Linear(Time.time * 8) * 2 - 1) * 0.01f;

		body.localPosition = new Vector3(0, 0, shakeZ);

		transform.parent.localEulerAngles = new Vector3(270, 0, HotmkCamera.main.player.transform.position.z < 0 ? 180 : 0);
	}
}
