/*
 * Publishes two signals for audience members. One is an interrupt toward the barfly point when the
 * rift sightline stays turned that way too long; the other is whether the main point of interest
 * has stayed slow.
 */
using UnityEngine;

public class LowerDepthsRiftAudience : MonoBehaviour
{
	public static LowerDepthsRiftAudience main;

	public Transform mainPoi;
	public Transform barflyPoi;
	public Transform[] auxPoi;
	
	[HideInInspector]
	public Transform interruptPoi;
	[HideInInspector]
	public bool isMainPoiIdle;
	
	protected Vector3 mainPoiLastPosition;
	protected Vector3 mainPoiLastEulers;
	protected float mainPoiSampleTimeout;
	protected float[] mainPoiSpeed;
	protected int mainPoiSpeedCursor;
	protected float mainPoiIdleTime;
	protected float barflyPeekTime;
	
	public void Awake()
	{
		if(!main)
			main = this;
	}
	
	public void Start()
	{
		mainPoiSpeed = new float[16];
		mainPoiLastPosition = mainPoi.position;
		mainPoiLastEulers = mainPoi.localEulerAngles;
	}
	
	public void Update()
	{
		// Detect the center POI face and queue an interrupt if it's trying to peek at Barfly too much
		Vector3 d = RiftSightline.main.ray.direction;
		d.y = 0;
		d.Normalize();
		
		// The angle from -Z is scaled to 0..1. A value of 0.65 is 117 degrees, so a peek means
		// facing within 63 degrees of +Z, and over 8 unbroken seconds of it sets the interrupt.
		float diff = Vector3.Angle(d, -Vector3.forward) / 180;
		
		if(diff < 0.65f)
			barflyPeekTime = 0;
		else
			barflyPeekTime += Time.deltaTime;
			
		if(barflyPeekTime > 8)
			interruptPoi = barflyPoi;
		else
			interruptPoi = null;
		
		// Detect central POI idling
		mainPoiIdleTime += Time.deltaTime;
		mainPoiSampleTimeout += Time.deltaTime;
		
		if(mainPoiSampleTimeout > 0.25f)
		{
			// This is the speed over the last frame only, sampled every quarter second into a
			// 16-slot ring. The average therefore spans about four seconds and reads low while
			// early slots are still zero.
			mainPoiSpeed[mainPoiSpeedCursor++] = Vector3.Distance(mainPoi.position, mainPoiLastPosition) / Time.deltaTime;
			mainPoiSpeedCursor = mainPoiSpeedCursor % 16;
			mainPoiSampleTimeout = 0;
		}
		
		float avg = 0;
		
		for(int i = 0; i < 16; i++)
			avg += mainPoiSpeed[i];
		
		avg /= 16;
		
		if(avg > 0.5f)
			mainPoiIdleTime = 0;
		
		// The point counts as idle after one second with the average at or below 0.5.
		isMainPoiIdle = mainPoiIdleTime > 1;
		
		mainPoiLastPosition = mainPoi.position;
		mainPoiLastEulers = mainPoi.localEulerAngles;
	}
}
