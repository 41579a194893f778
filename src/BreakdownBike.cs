/*
 * Jitters the bike's body group along local z and plays the drive-by or pull-up animation on the
 * parent, triggered by keys 1 and 2 or by other scripts. Each of the two also sets a global shader
 * albedo. Pull-up also makes Junebug dismount seven seconds later.
 */
using UnityEngine;
using System.Collections;

public class BreakdownBike : MonoBehaviour 
{
	public static BreakdownBike main;
	
	public Transform body;
	
	protected Noise1 noise1;
	protected Animation animation_;
	
	public void Awake()
	{
		if (!main)
		{
			main = this;
		}		
	}
	
	public void Start()
	{
		// The two samples are fixed at 0 and 1. The reading below is then mapped to -1..1 and
		// scaled to a jitter of 0.01 units.
		noise1 = new Noise1(2);
		noise1.samples[0] = 0.0f;
		noise1.samples[1] = 1.0f;
		
		animation_ = transform.parent.GetComponent<Animation>();
	}
	
	public void LateUpdate()
	{		
		// apply noise jitter to body group (camera + lighting)
		float offset = (noise1.Linear(Time.time * 8.0f) * 2.0f - 1.0f) * 0.01f;
		body.localPosition = new Vector3(0.0f, 0.0f, offset);
					
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			DriveBy();
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			PullUp();
		}
	}
	
	public void DriveBy()
	{
		Shader.SetGlobalFloat("_BreakdownBikeAlbedo", 0.0f);
		animation_.Play("BreakdownDriveBy");
	}
	
	public void PullUp()
	{
		Shader.SetGlobalFloat("_BreakdownBikeAlbedo", 1.0f);
		animation_.Play("BreakdownPullUp");
		
		StartCoroutine(PullUpCoroutine());
	}
	
	public IEnumerator PullUpCoroutine()
	{
		// The coroutine runs on this component, so disabling or destroying it before 7 s skips the
		// dismount.
		yield return new WaitForSeconds(7.0f);
		BreakdownJunebug.main.Dismount();
	}
}
