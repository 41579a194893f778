/*
 * Makes a hound sit after it stays fully idle for longer than sitTimeout, and stand once its idle
 * weight drops below 1. The HoundSit animation on layer 20 is faded with a 0.5 s smoothing.
 * Mobility 0 caps its speed at the platform's minSpeed.
 */
using UnityEngine;

public class Hound : MonoBehaviour
{
	// configurable
	public float sitTimeout = 5.0f;
	
	// specific
	protected CharacterPlatformMovement platform;
	protected float idleTime = 0;
	protected bool sitting = false;
	
	protected float sitWeight = 0;
	protected float sitWeightVelocity = 0;
	
	public void Start()
	{
		platform = GetComponent<CharacterPlatformMovement>();
		platform.mobility = 0;
		
		animation["HoundSit"].layer = 20;
		animation["HoundSit"].weight = 0.0f;
		animation["HoundSit"].enabled = true;
	}
	
	public void LateUpdate()
	{
		// Exactly 1 when the agent is disabled or on a link, or when speed is zero with idleFactor
		// 1.
		if (platform.idleState.weight == 1)
		{
			idleTime += Time.deltaTime;
		}
		else
		{
			idleTime = 0;
		}
		
		// Sits after more than sitTimeout seconds of full idle weight.
		if (idleTime > sitTimeout && !sitting)
		{
			sitting = true;
		}
		
		if (sitting)
		{
			if (idleTime == 0)
			{
				sitting = false;
			}
		}
		
		sitWeight = Mathf.SmoothDamp(sitWeight, sitting ? 1 : 0, ref sitWeightVelocity, 0.5f);
		animation["HoundSit"].weight = sitWeight;
	}
}
