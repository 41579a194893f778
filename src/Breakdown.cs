/*
 * Switches rendering between a main camera and a bike camera, enabling one and disabling the
 * other. J and K choose between them at run time, and debugBikeDetail chooses the starting camera.
 * Awake also slows the BreakdownSpin animation found two parents above the bike camera.
 */
using UnityEngine;

public class Breakdown : MonoBehaviour 
{
	public static Breakdown main;
	
	public Camera mainCamera;
	public Camera bikeCamera;
	
	public float testElevation;
	public bool debugBikeDetail;
	
	public void Awake()
	{
		if (!main)
		{
			main = this;
		}
		
		if (debugBikeDetail)
		{
			SetBikeCamera();
		}
		else
		{
			SetMainCamera();
		}
		
		// slow the wheel spin
		Animation animation = bikeCamera.transform.parent.parent.GetComponent<Animation>();
		animation["BreakdownSpin"].speed = 0.02f;
	}
	
	public void LateUpdate()
	{
		// camera select
		if (Input.GetKeyDown(KeyCode.J))
		{
			SetMainCamera();
		}

		if (Input.GetKeyDown(KeyCode.K))
		{
			SetBikeCamera();
		}
	}
	
	public void SetMainCamera()
	{
		bikeCamera.enabled = false;
		mainCamera.enabled = true;
	}
	
	public void SetBikeCamera()
	{
		bikeCamera.enabled = true;
		mainCamera.enabled = false;
	}
}
