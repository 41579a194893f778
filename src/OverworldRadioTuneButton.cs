/*
 * Handles a radio tune or seek button. Holding a tune button tunes once on the first frame, waits
 * until 0.25 seconds have passed, then tunes every frame. A seek button starts a seek on release,
 * and leaving the button ends any press.
 */
using UnityEngine;
public class OverworldRadioTuneButton : MonoBehaviour 
{
	[Range(-1, 1)]	
	public int direction = 1;
	public bool seek;
	
	private bool pressing;
	private float pressTimer;
	private float pressDuration = 0.25f;
	
	void Update()
	{
		if (pressing)
		{
			if (pressTimer == 0 || pressTimer >= pressDuration)
				OverworldRadioTuner.main.Tune(direction);

			pressTimer += Time.deltaTime;
		}
		else
		{
			pressTimer = 0;
		}
	}
	
	public void OnCursorEnter()
	{
		renderer.material.SetColor("_Color", new Color(0,1,0.53f,1));
		Cursor.main.EnterScreenSpace();
	}

	public void OnCursorExit()
	{
		renderer.material.SetColor("_Color", new Color(1,1,1));
		Cursor.main.ExitScreenSpace();
		pressing = false;
	}
	
    public void OnCursorDown()
    {
		if (!seek)
			pressing = true;    }
	
	public void OnCursorUp()
	{			
		if (seek)
			OverworldRadioTuner.main.Seek(direction);
		
		pressing = false;
	}
}
