/*
 * Chooses each frame where this audience member looks: the interrupt first, then the main point
 * unless it is ignored or idle, otherwise a random local or auxiliary point re-picked on a timer.
 */
using UnityEngine;

public class LowerDepthsRiftAudienceMember : MonoBehaviour
{
	public float attentionSpeed = 1;
	public bool ignoreMainPoi;
	public Transform[] localPoi;
	
	protected float poiTimeout;
	protected CharacterPointOfInterest poi;

	public void Start()
	{
		poi = GetComponent<CharacterPointOfInterest>();
	}
	
	public void Update()
	{
		if(LowerDepthsRiftAudience.main.interruptPoi != null)
		{
			poi.poi = LowerDepthsRiftAudience.main.interruptPoi;
		}
		else
		{
			if(!ignoreMainPoi && !LowerDepthsRiftAudience.main.isMainPoiIdle)
			{
				poi.poi = LowerDepthsRiftAudience.main.mainPoi;
			}
			else
			{
				poiTimeout = Mathf.MoveTowards(poiTimeout, 0, Time.deltaTime);
				
				// The wait is 3 to 6 seconds divided by attentionSpeed, so 1.5 to 3 seconds at
				// speed 2. The timer starts at 0, so the first time this branch runs it picks at
				// once.
				if(poiTimeout == 0)
				{
					// Do a change
					poiTimeout = Mathf.Lerp(3 / attentionSpeed, 6 / attentionSpeed, Random.value);
					
					if(localPoi.Length > 0)
					{
						poi.poi = localPoi[Random.Range(0, localPoi.Length)];
					}
					else
					{
						poi.poi = LowerDepthsRiftAudience.main.auxPoi[Random.Range(0, LowerDepthsRiftAudience.main.auxPoi.Length)];
					}
				}
			}
		}
	}
}
