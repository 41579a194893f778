/*
 * Draws a white left-pointing chevron from the top to the left tip and on to the bottom, within
 * bounds that span x from -10 to 0.
 */
using UnityEngine;

public class OverworldRadioSeekDecreaseLines : GUILine 
{	
	public override Vector3 GetMinPoint ()
	{
		return new Vector3(-10,-10,0);
	}

	public override Vector3 GetMaxPoint ()
	{
		return new Vector3(0,10,0);
	}

	public override void OnDrawLines()
	{
		GL.Begin(GL.LINES);
		
		GL.Color(new Color(1,1,1,1));
		GL.Vertex3(0, 10, 0);
		GL.Vertex3(-10, 0, 0);

		GL.Vertex3(-10, 0, 0);
		GL.Vertex3(0, -10, 0);
		
		GL.End ();
	}
}
