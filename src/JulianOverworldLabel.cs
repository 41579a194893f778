/*
 * Fades one screen label in and out, with a separate suppression fade that dims it on top, and
 * sizes a backing box to the text each frame. The first instance to wake becomes main.
 */
using UnityEngine;

public class JulianOverworldLabel : MonoBehaviour
{
	public static JulianOverworldLabel main;

	public GUIText labelText;
	public Transform labelBox;
	
	[HideInInspector]
	public string text;
	
	protected float alpha;
	protected float targetAlpha;
	protected float suppressAlpha;
	protected float suppressAlphaTarget;

	public void Awake()
	{
		if(!main)
			main = this;
	}

	public void Update()
	{
		// Update alphas
		alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime * (targetAlpha > 0 ? 2 : 1));
		// Alpha fades in twice as fast as it fades out (half a second against one), while
		// suppression moves at 2 per second both ways.
		suppressAlpha = Mathf.MoveTowards(suppressAlpha, suppressAlphaTarget, Time.deltaTime * 2);
		
		float final = 1 - suppressAlpha;

		// And apply scaled by suppression
		labelText.material.SetFloat("_Alpha", alpha * final);
		labelBox.renderer.material.SetFloat("_Alpha", alpha * final);
		
		// Update scale on the label box
		Rect s = labelText.GetScreenRect(); 
		// Adds 20 by 10 pixels of padding and halves the result as a screen fraction: 200-pixel
		// text on a 1000-pixel screen gives 220 / 1000 / 2 = 0.11.
		labelBox.localScale = new Vector3((s.width + 20) / Camera.main.pixelWidth / 2, (s.height + 10) / Camera.main.pixelHeight / 2, 0);
		labelBox.localPosition = new Vector3(0, 1.0f / Camera.main.pixelHeight * 5, 0);
	}

	public void ShowLabel(string t, bool immediate = false)
	{
		// Repeating the current text does nothing, so a running fade is not restarted; HideLabel
		// clears text so the same label can be shown again.
		if(t != text)
		{
			text = t;
			labelText.text = t.ToUpper();
			targetAlpha = 1;
			
			if(immediate)
				alpha = 1;
		}
	}
	
	public void HideLabel(bool immediate = false)
	{
		text = string.Empty;
		targetAlpha = 0;
		
		if(immediate)
			alpha = 0;
	}
	
	public void Suppress(bool immediate = false)
	{
		suppressAlphaTarget = 1;
		
		if(immediate)
			suppressAlpha = 1;
	}
	
	public void Unsuppress(bool immediate = false)
	{
		suppressAlphaTarget = 0;
		
		if(immediate)
			suppressAlpha = 0;
	}
}
