/*
 * Draws a compass glyph as a fixed set of white line segments and reports the box that holds them.
 */
using UnityEngine;

public class JulianOverworldCompass : GUILine
{
	public override Vector3 GetMinPoint()
	{
		// Returns the smallest x and y found among the vertices drawn below, so the bounds match
		// the drawing; change both together when editing the shape.
		return new Vector3(-1f, -1.001659f, 0);
	}

	public override Vector3 GetMaxPoint()
	{
		// Largest x and y among the drawn vertices, paired with the minimum point above.
		return new Vector3(1.002502f, 0.992256f, 0);
	}

	public override void OnDrawLines()
	{
		// GL.LINES joins each consecutive pair of vertices into one segment, so the 54 vertices
		// below make 27 segments. A vertex repeated as the start of the next pair chains the
		// segments into a connected stroke.
		GL.Begin(GL.LINES);
		
		// A colour set once applies to every vertex until GL.End.
		GL.Color(new Color(1, 1, 1, 1));
		
		GL.Vertex3(-0.2f, 0, 0);
		GL.Vertex3(-0.5f, 0, 0);
		GL.Vertex3(0, 0.2f, 0);
		GL.Vertex3(0, 0.5f, 0);
		GL.Vertex3(-0.11259f, 0.767077f, 0);
		GL.Vertex3(-0.11259f, 0.992256f, 0);
		GL.Vertex3(-0.11259f, 0.992256f, 0);
		GL.Vertex3(0.112589f, 0.767077f, 0);
		GL.Vertex3(0.112589f, 0.767077f, 0);
		GL.Vertex3(0.112589f, 0.992256f, 0);
		GL.Vertex3(-0.112879f, -0.930219f, 0);
		GL.Vertex3(-0.079779f, -0.972702f, 0);
		GL.Vertex3(-0.079779f, -0.972702f, 0);
		GL.Vertex3(0.000133f, -1.001659f, 0);
		GL.Vertex3(0.000133f, -1.001659f, 0);
		GL.Vertex3(0.080045f, -0.972702f, 0);
		GL.Vertex3(0.080045f, -0.972702f, 0);
		GL.Vertex3(0.113146f, -0.902792f, 0);
		GL.Vertex3(0.113146f, -0.902792f, 0);
		GL.Vertex3(0.054874f, -0.847542f, 0);
		GL.Vertex3(0.054874f, -0.847542f, 0);
		GL.Vertex3(-0.054607f, -0.847542f, 0);
		GL.Vertex3(-0.054607f, -0.847542f, 0);
		GL.Vertex3(-0.11288f, -0.792292f, 0);
		GL.Vertex3(-0.11288f, -0.792292f, 0);
		GL.Vertex3(-0.079779f, -0.722382f, 0);
		GL.Vertex3(-0.079779f, -0.722382f, 0);
		GL.Vertex3(0.000133f, -0.693424f, 0);
		GL.Vertex3(0.000133f, -0.693424f, 0);
		GL.Vertex3(0.080045f, -0.722382f, 0);
		GL.Vertex3(0.080045f, -0.722382f, 0);
		GL.Vertex3(0.113146f, -0.764865f, 0);
		GL.Vertex3(-1, -0.146074f, 0);
		GL.Vertex3(-0.760995f, -0.1f, 0);
		GL.Vertex3(-0.760995f, -0.1f, 0);
		GL.Vertex3(-0.860995f, 0, 0);
		GL.Vertex3(-0.860995f, 0, 0);
		GL.Vertex3(-0.760995f, 0.1f, 0);
		GL.Vertex3(-0.760995f, 0.1f, 0);
		GL.Vertex3(-1f, 0.146074f, 0);
		GL.Vertex3(1.002502f, -0.103512f, 0);
		GL.Vertex3(1.002502f, 0.103512f, 0);
		GL.Vertex3(1.002502f, 0.103512f, 0);
		GL.Vertex3(0.875415f, 0.103512f, 0);
		GL.Vertex3(0.875415f, 0.103512f, 0);
		GL.Vertex3(0.875415f, -0.022185f, 0);
		GL.Vertex3(0.875415f, 0.103512f, 0);
		GL.Vertex3(0.748327f, 0.103512f, 0);
		GL.Vertex3(0.748327f, 0.103512f, 0);
		GL.Vertex3(0.748327f, -0.103512f, 0);
		GL.Vertex3(0.2f, 0, 0);
		GL.Vertex3(0.5f, 0, 0);
		GL.Vertex3(0, -0.2f, 0);
		GL.Vertex3(0, -0.5f, 0);
		
		GL.End();
	}
}
