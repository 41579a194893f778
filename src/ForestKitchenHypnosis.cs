/*
 * Animates the hypnosis transition from a single progress value. Each frame, time eases toward
 * targetTime, and the shader globals, material values, curtain rotation and Truman's visibility
 * are all recomputed from it. Hypnotize, raised by the "hypnotize" event, sets the target to 1.
 */
using UnityEngine;

public class ForestKitchenHypnosis : MonoBehaviour
{
	public float time;
	public float speed;
	public Transform[] knockoutObjects;
	public Transform trees;
	public Transform truman;
	public Transform curtains;
	public float trumanDisappearTime;
	
	protected float targetTime;
	protected bool complete;
	protected Vector3 curtainAngles;

	public void Start()
	{
		EventManager.AddEventListener("hypnotize", Hypnotize);
		// Stored once so each frame adds the curtain offset to the starting rotation instead of
		// accumulating it.
		curtainAngles = curtains.localEulerAngles;
	}

	public void Update()
	{
		// MoveTowards never overshoots; with speed 0.5, time climbs from 0 to 1 over two seconds.
		time = Mathf.MoveTowards(time, targetTime, Time.deltaTime * speed);
		
		var knockout = Lerp.Linear(1, 0, time, 0, trumanDisappearTime);
		var dissolve = Lerp.Linear(0, 1, time, .15f, .8f);
		var hypnosis = Lerp.Linear(0, 1, time, .15f, .3f);
		var noiseOffset = Lerp.Linear(.4f, 1, time, 0, 1);
		
		Shader.SetGlobalFloat("_ForestKitchenKnockout", knockout);
		Shader.SetGlobalFloat("_ForestKitchenDissolve", dissolve);
		Shader.SetGlobalFloat("_ForestKitchenHypnosis", hypnosis);
		trees.renderer.material.SetFloat("_NoiseOffset", noiseOffset);
		curtains.localEulerAngles = curtainAngles + new Vector3(
			Lerp.EaseInOut(0, 40, time, trumanDisappearTime, 1-trumanDisappearTime), 0, 0);
		
		foreach(var obj in knockoutObjects)
		{
			obj.renderer.material.SetFloat("_Albedo", knockout);
			obj.renderer.material.SetFloat("_Emit", knockout);
		}
		
		// The activeSelf checks make each toggle happen only when time crosses
		// trumanDisappearTime, in either direction.
		if(time >= trumanDisappearTime && truman.gameObject.activeSelf)
		{
			truman.gameObject.SetActive(false);
		}
		
		if(time < trumanDisappearTime && !truman.gameObject.activeSelf)
		{
			truman.gameObject.SetActive(true);
		}
	}
	
	public void Hypnotize()
	{
		Debug.Log(Time.time);
		targetTime = 1;
	}
}
