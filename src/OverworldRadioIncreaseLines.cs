/*
 * Draws a white plus sign made of two crossing 20-unit lines, and reports a 20 by 20 bounding box
 * centred on the origin.
 */
using UnityEngine;

public class OverworldRadioIncreaseLines : GUILine 
{	
	public override Vector3 GetMinPoint ()
	{
		return new Vector3(-10,-10,0);
	}

	public override Vector3 GetMaxPoint ()
	{
		return new Vector3(10,10,0);
	}

	public override void OnDrawLines()
	{
		GL.Begin(GL.LINES);
		
		GL.Color(new Color(1,1,1,1));
		GL.Vertex3(10, 0, 0);
		GL.Vertex3(-10, 0, 0);
		GL.Vertex3(0, 10, 0);
		GL.Vertex3(0, -10, 0);

		GL.End ();
	}
}
