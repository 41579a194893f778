/*
 * Draws a single white horizontal line from -10 to 10, a minus sign, with bounds that match it.
 */
using UnityEngine;

public class OverworldRadioDecreaseLines : GUILine 
{	
	public override Vector3 GetMinPoint ()
	{
		return new Vector3(-10,0,0);
	}

	public override Vector3 GetMaxPoint ()
	{
		return new Vector3(10,0,0);
	}

	public override void OnDrawLines()
	{
		GL.Begin(GL.LINES);
		
		GL.Color(new Color(1,1,1,1));
		GL.Vertex3(10, 0, 0);
		GL.Vertex3(-10, 0, 0);

		GL.End ();
	}
}
