/*
 * Eases the sibling HypnosisText intensity toward a target that each "hypnosis-light-advance"
 * raises by 0.1 and "hypnosis-strong" fixes at 2.
 */
using UnityEngine;

public class ForestKitchenHypnosisTextController : MonoBehaviour 
{
	private HypnosisText ht;
	private float targetIntensity;
	private float speedFactor = 0.2f;
	
	private void Start()
	{
		EventManager.AddEventListener("hypnosis-light-advance", OnHypnosisLight);
		EventManager.AddEventListener("hypnosis-strong", OnHypnosisStrong);
		ht = GetComponent<HypnosisText>();
	}
	
	private void Update()
	{
		ht.intensity = Mathf.MoveTowards(ht.intensity, targetIntensity, Time.deltaTime * speedFactor);
	}
	
	private void OnHypnosisLight()
	{
		targetIntensity += 0.1f;
	}
	
	private void OnHypnosisStrong()
	{
		targetIntensity = 2f;
		// The rate drops to 0.02 per second, so climbing from 0.5 to 2 takes 75 seconds.
		speedFactor = 0.02f;
	}
}
