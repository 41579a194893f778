/*
 * Drives the sky meteor: it poses the fall clip at its first frame, plays it slowly when
 * enter-meteor fires, and flickers the meteor until the fall ends, then fades the tail and fires
 * meteor-crashed. It also turns pre-begin-meteor-event into begin-meteor-event three seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class MeteorSighting : MonoBehaviour {
	public float ambientIntensity;
	public Transform[] ambientAlbedoObjects;
	public Transform[] ambientEmitObjects;
	public Transform tail;
	public Transform meteor;
	public Transform meteorGlow;
	public Light meteorLight;
	
	protected bool hasFallen;
	protected float tailMeteorProp;
	protected Noise1 flicker;
	
	public void Start () {
		flicker = new Noise1(32);
		// At speed 0.05 the clip runs twenty times slower than authored; Play, Sample and Stop
		// then apply its first frame without running it.
		animation["MeteorSightingMeteorFall"].speed = 0.05f;
		animation.Play("MeteorSightingMeteorFall");
		animation.Sample();
		animation.Stop();
		
		EventManager.AddEventListener("enter-meteor", OnEnterMeteor);
		EventManager.AddEventListener("pre-begin-meteor-event", OnPreBeginMeteorEvent);
	}
	
	public void Update () {
		// Lerp clamps, so intensity 0 gives 0.4, 0.5 gives 0.7, and 1 or more gives 1.
		float ambient = Mathf.Lerp(0.4f, 1, ambientIntensity);
		foreach (Transform t in ambientAlbedoObjects) {
			t.renderer.material.SetFloat("_Albedo", ambient);
		}
		foreach (Transform t in ambientEmitObjects) {
			t.renderer.material.SetFloat("_Emit", ambient);
		}
	}
	
	public void LateUpdate () {
		if (hasFallen) {
			// Starting from zero at the fall's end, this drops 0.1 per second, so five seconds
			// later it is -0.5.
			tailMeteorProp -= Time.deltaTime * 0.1f;
			tail.renderer.material.SetFloat("_Meteor", tailMeteorProp);
		} else {
			float brightness = Mathf.Lerp(0.5f, 1, flicker.Linear(Time.time * 0.5f));
			meteor.renderer.material.SetFloat("_Albedo", brightness);
			meteorGlow.renderer.material.SetFloat("_Albedo", meteorGlow.renderer.material.GetFloat("_Albedo") * brightness);
			meteorLight.intensity *= brightness;
		}
	}
	
	public void OnFallStart () {
		hasFallen = false;
	}
	
	public void OnFallEnd () {
		hasFallen = true;
		tailMeteorProp = 0;
		EventManager.TriggerEvent("meteor-crashed");
	}
	
	public void OnEnterMeteor () {
		animation.Play("MeteorSightingMeteorFall");
	}
	
	public void OnPreBeginMeteorEvent () {
		StartCoroutine(WaitThreeSeconds());
	}
	
	public IEnumerator WaitThreeSeconds () {
		yield return new WaitForSeconds(3);
		EventManager.TriggerEvent("begin-meteor-event");
	}
}
