/*
 * Animates one ceiling tile along local z from 0 up to 10 units and back, with a noise-driven sway
 * that grows as the tile rises. Elevate and Lower reset a per-tile time, which starts later the
 * farther the tile is from the ceiling origin, so the tiles move across the ceiling as a wave.
 */
using UnityEngine;

public class BarCeilingTile : MonoBehaviour 
{
	protected float time;
	protected float timeTarget;
	protected float offset;
	protected float speedFactor;
	
	protected Noise1 noise;
	protected float noiseOffset;
	
	public void Start()
	{
		BarCeiling.main.tiles.Add(this);
		
		offset = Vector3.Distance(transform.position, BarCeiling.main.origin.position);
		
		speedFactor = Mathf.Lerp(1.0f, 1.25f, Random.value);
		
		noise = new Noise1(32);
		noiseOffset = Random.value;
	}
	
	public void Update()
	{
		// time moves at 0.05 to 0.0625 units per second, depending on speedFactor, so the clamped
		// 0..1 rise takes about 16 to 20 seconds after any delay.
		time = Mathf.MoveTowards(time, timeTarget, Time.deltaTime * 0.05f * speedFactor);
		
		float zTime = Mathf.Clamp01(time);
		Vector3 lp = transform.localPosition;
		// Mathf.Lerp at 0.2 blends 80% of the eased curve with 20% of the linear time, and the
		// result is scaled to 10 units.
		lp.z = Mathf.Lerp(Lerp.EaseOut(0.0f, 1.0f, zTime, 0.0f, 1.0f), zTime, 0.2f) * 10.0f;
		transform.localPosition = lp;
		
		// animated ambient
		float animMagnitude = Lerp.EaseInOut(0.0f, 1.0f, zTime, 0.015f, 0.1f);
		// The rotation is rebuilt from identity each frame so that the two noise rotations don't
		// accumulate.
		transform.localRotation = Quaternion.identity;
		transform.localRotation *= Quaternion.Euler(noise.Cosine(Time.time * 0.02f + noiseOffset) * -10.0f * animMagnitude, 0.0f, 0.0f);
		transform.localRotation *= Quaternion.Euler(0.0f, 0.0f, (noise.Cosine(Time.time * 0.01f + noiseOffset + 0.5f) * 2.0f - 1.0f) * 20.0f * animMagnitude);
	}
	
	public void Elevate()
	{
		// Example: with offset 4, offsetFactor 0.1 and no random part, time starts at -0.5, so z
		// stays at 0 for the first 8 to 10 seconds.
		time = -0.1f - (offset - Random.value * BarCeiling.main.randomOffsetFactor) * BarCeiling.main.offsetFactor;
		timeTarget = 1.0f;
	}
	
	public void Lower()
	{
		// Starting above 1 holds the tile at full height until time falls below 1, and farther
		// tiles hold longer.
		time = 1.75f - (offset - Random.value * BarCeiling.main.randomOffsetFactor) * BarCeiling.main.offsetFactor;
		timeTarget = 0.0f;
	}
}
