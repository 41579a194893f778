using UnityEngine;

/// <summary>
/// Fades lighting, ceiling and player glow by camera depth, read after the camera has moved this
/// frame.
/// </summary>
public class HotmkLighting : MonoBehaviour
{
	public Light ambientLight;
	public Light fireLight;

	public float playerGlowNear;
	public float playerGlowFar;
	public Transform player;
	public Transform playerGlow;

	public Transform ceiling;
	public Transform drips;

	public Transform ambientGlow;

	protected float playerGlowAlbedo;

	public void LateUpdate()
	{
		// Eased depth holds flat below 0.1 and rises over the 0.9 after it, to 1 at the bottom.
		float normalized = Lerp.EaseInOut(0, 1, HotmkCamera.main.normalizedLocation, 0.1f, 0.9f);

		ambientLight.range = Mathf.Lerp(40, 100, normalized);
		ambientLight.intensity = Mathf.Lerp(0.4f, 0.8f, normalized);

		Vector3 lp = ambientLight.transform.localPosition;
		lp.y = Mathf.Lerp(-25, -50, normalized);
		ambientLight.transform.localPosition = lp;

		lp = playerGlow.transform.localPosition;
		lp.y = Mathf.Lerp(-20, -60, HotmkCamera.main.normalizedLocation);
		lp.z = Mathf.Lerp(playerGlowNear, playerGlowFar, HotmkCamera.main.normalizedLocation);
		// Keeps the glow level with the player sideways as seen from the orbit.
		lp.x = HotmkCamera.main.orbitTransform.InverseTransformPoint(player.position).x;
		playerGlow.transform.localPosition = lp;

		// The glow fades in over depth 0.1 to 0.35, so it is fully off near the top.
		playerGlowAlbedo = Lerp.Linear(0, 1, HotmkCamera.main.normalizedLocation, 0.1f, 0.25f);

		// so they're not so bright so far away
		if(playerGlowAlbedo == 0 && playerGlow.renderer.enabled)
		{
			playerGlow.renderer.enabled = false;
		}

		if(playerGlowAlbedo > 0 && !playerGlow.renderer.enabled)
		{
			playerGlow.renderer.enabled = true;
		}

		playerGlow.renderer.material.SetFloat("_Albedo", playerGlowAlbedo);

		// The ceiling, drips and ambient glow fade out as the camera goes deeper, the reverse of
		// the ambient light.
		float normalized_ceiling = Lerp.EaseInOut (1.0f, 0.0f, HotmkCamera.main.normalizedLocation, 0.1f, 0.9f);
		ceiling.renderer.material.SetFloat("_Albedo", normalized_ceiling);
		drips.renderer.material.SetFloat("_Albedo", normalized_ceiling);
		ambientGlow.renderer.material.SetFloat("_Albedo", normalized_ceiling);
	}
}
