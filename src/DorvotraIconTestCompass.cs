/*
 * Draws a fixed white figure as separate line segments with immediate-mode GL: four short arms
 * along the axes around the origin, plus chains of strokes near the top, bottom, left and right
 * edges. GetMinPoint and GetMaxPoint give the corners of the box around every vertex drawn in
 * OnDrawLines, so a vertex moved past them needs those bounds changed too.
 */
using UnityEngine;

public class DorvotraIconTestCompass : GUILine
{
    public DorvotraIconTestCompass(){}
    /// <summary>
    /// X is the left strokes' outer ends at -1.0, and Y is the lowest bottom vertex at -1.001659.
    /// </summary>
    public override Vector3 GetMinPoint() 
	{
		return new Vector3(-1.000000f, -1.001659f, 0f);
	}
	
	/// <summary>
	/// X is the right strokes' edge at 1.002502, and Y is the top strokes' peak at 0.992256.
	/// </summary>
	public override Vector3 GetMaxPoint() 
	{
		return new Vector3(1.002502f, 0.992256f, 0f);
	}
	
    public override void OnDrawLines()
    {
        // In GL.LINES mode each pair of Vertex3 calls makes its own segment, so a connected stroke
        // must repeat the shared endpoint.
        GL.Begin(GL.LINES);

        // This single color call comes before all the vertices, so it applies to every segment.
        GL.Color( new Color(1.000000f, 1.000000f, 1.000000f, 1f) );
            // Each axis arm runs from 0.2 to 0.5, which leaves an empty gap around the origin.
            GL.Vertex3(-0.200000f, 0.000000f, 0f);
            GL.Vertex3(-0.500000f, 0.000000f, 0f);

            GL.Vertex3(0.000000f, 0.200000f, 0f);
            GL.Vertex3(0.000000f, 0.500000f, 0f);

            // Three joined segments: each one starts where the previous one ended.
            GL.Vertex3(-0.112590f, 0.767077f, 0f); 
            GL.Vertex3(-0.112590f, 0.992256f, 0f); 

            GL.Vertex3(-0.112590f, 0.992256f, 0f); 
            GL.Vertex3(0.112589f, 0.767077f, 0f); 

            GL.Vertex3(0.112589f, 0.767077f, 0f); 
            GL.Vertex3(0.112589f, 0.992256f, 0f); 

            // Eleven chained segments end at (0.113146, -0.764865) without returning to the start,
            // so the chain stays open.
            GL.Vertex3(-0.112879f, -0.930219f, 0f); 
            GL.Vertex3(-0.079779f, -0.972702f, 0f); 

            GL.Vertex3(-0.079779f, -0.972702f, 0f); 
            GL.Vertex3(0.000133f, -1.001659f, 0f); 

            GL.Vertex3(0.000133f, -1.001659f, 0f); 
            GL.Vertex3(0.080045f, -0.972702f, 0f); 

            GL.Vertex3(0.080045f, -0.972702f, 0f); 
            GL.Vertex3(0.113146f, -0.902792f, 0f); 

            GL.Vertex3(0.113146f, -0.902792f, 0f); 
            GL.Vertex3(0.054874f, -0.847542f, 0f); 

            GL.Vertex3(0.054874f, -0.847542f, 0f); 
            GL.Vertex3(-0.054607f, -0.847542f, 0f); 

            GL.Vertex3(-0.054607f, -0.847542f, 0f); 
            GL.Vertex3(-0.112880f, -0.792292f, 0f); 

            GL.Vertex3(-0.112880f, -0.792292f, 0f); 
            GL.Vertex3(-0.079779f, -0.722382f, 0f); 

            GL.Vertex3(-0.079779f, -0.722382f, 0f); 
            GL.Vertex3(0.000133f, -0.693424f, 0f); 

            GL.Vertex3(0.000133f, -0.693424f, 0f); 
            GL.Vertex3(0.080045f, -0.722382f, 0f); 

            GL.Vertex3(0.080045f, -0.722382f, 0f); 
            GL.Vertex3(0.113146f, -0.764865f, 0f); 

            // Four chained segments start at x = -1.0 and end there again.
            GL.Vertex3(-1.000000f, -0.146074f, 0f); 
            GL.Vertex3(-0.760995f, -0.100000f, 0f); 

            GL.Vertex3(-0.760995f, -0.100000f, 0f); 
            GL.Vertex3(-0.860995f, 0.000000f, 0f); 

            GL.Vertex3(-0.860995f, 0.000000f, 0f); 
            GL.Vertex3(-0.760995f, 0.100000f, 0f); 

            GL.Vertex3(-0.760995f, 0.100000f, 0f); 
            GL.Vertex3(-1.000000f, 0.146074f, 0f); 

            GL.Vertex3(1.002502f, -0.103512f, 0f); 
            GL.Vertex3(1.002502f, 0.103512f, 0f); 

            GL.Vertex3(1.002502f, 0.103512f, 0f); 
            GL.Vertex3(0.875415f, 0.103512f, 0f); 

            GL.Vertex3(0.875415f, 0.103512f, 0f); 
            GL.Vertex3(0.875415f, -0.022185f, 0f); 

            // This segment starts again from (0.875415, 0.103512), so the stroke branches from
            // there instead of continuing from (0.875415, -0.022185).
            GL.Vertex3(0.875415f, 0.103512f, 0f); 
            GL.Vertex3(0.748327f, 0.103512f, 0f); 

            GL.Vertex3(0.748327f, 0.103512f, 0f); 
            GL.Vertex3(0.748327f, -0.103512f, 0f); 

            GL.Vertex3(0.200000f, 0.000000f, 0f); 
            GL.Vertex3(0.500000f, 0.000000f, 0f); 

            GL.Vertex3(0.000000f, -0.200000f, 0f); 
            GL.Vertex3(0.000000f, -0.500000f, 0f); 
		// End finishes the batch opened by Begin, so the two calls must stay paired.
		GL.End();
    }
}
