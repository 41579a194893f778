/*
 * Draws a white line icon inside the box from -1 to 1 that GetMinPoint and GetMaxPoint report as
 * its bounds. The icon is a circle of radius 1 built from sixteen straight segments, plus two
 * vertical strokes on the centre line: a long one above a short one.
 */
using UnityEngine;

public class BureauEmergencyIconLines : GUILine
{
    public override Vector3 GetMinPoint()
    {
        return new Vector3(-1.0f, -1.0f, 0.0f);
    }
    
    public override Vector3 GetMaxPoint()
    {
        return new Vector3(1.0f, 1.0f, 0.0f);
    }
    
    public override void OnDrawLines()
    {
        // GL.LINES consumes vertices in pairs, so every shared corner of the circle is listed
        // twice.
        GL.Begin(GL.LINES);
        GL.Color(new Color(1.0f, 1.0f, 1.0f, 1.0f));
        // The circle's vertices step 22.5° counter-clockwise from the top and close back at (0,
        // 1).
        GL.Vertex3(0.000000f, 1.000000f, 0.0f);
        GL.Vertex3(-0.382683f, 0.923880f, 0.0f);
        GL.Vertex3(-0.382683f, 0.923880f, 0.0f);
        GL.Vertex3(-0.707107f, 0.707107f, 0.0f);
        GL.Vertex3(-0.707107f, 0.707107f, 0.0f);
        GL.Vertex3(-0.923879f, 0.382684f, 0.0f);
        GL.Vertex3(-0.923879f, 0.382684f, 0.0f);
        GL.Vertex3(-1.000000f, 0.000000f, 0.0f);
        GL.Vertex3(-1.000000f, 0.000000f, 0.0f);
        GL.Vertex3(-0.923880f, -0.382684f, 0.0f);
        GL.Vertex3(-0.923880f, -0.382684f, 0.0f);
        GL.Vertex3(-0.707107f, -0.707107f, 0.0f);
        GL.Vertex3(-0.707107f, -0.707107f, 0.0f);
        GL.Vertex3(-0.382683f, -0.923880f, 0.0f);
        GL.Vertex3(-0.382683f, -0.923880f, 0.0f);
        GL.Vertex3(0.000000f, -1.000000f, 0.0f);
        GL.Vertex3(0.000000f, -1.000000f, 0.0f);
        GL.Vertex3(0.382683f, -0.923880f, 0.0f);
        GL.Vertex3(0.382683f, -0.923880f, 0.0f);
        GL.Vertex3(0.707107f, -0.707107f, 0.0f);
        GL.Vertex3(0.707107f, -0.707107f, 0.0f);
        GL.Vertex3(0.923880f, -0.382684f, 0.0f);
        GL.Vertex3(0.923880f, -0.382684f, 0.0f);
        GL.Vertex3(1.000000f, 0.000000f, 0.0f);
        GL.Vertex3(1.000000f, 0.000000f, 0.0f);
        GL.Vertex3(0.923880f, 0.382683f, 0.0f);
        GL.Vertex3(0.923880f, 0.382683f, 0.0f);
        GL.Vertex3(0.707107f, 0.707107f, 0.0f);
        GL.Vertex3(0.707107f, 0.707107f, 0.0f);
        GL.Vertex3(0.382683f, 0.923880f, 0.0f);
        GL.Vertex3(0.382683f, 0.923880f, 0.0f);
        GL.Vertex3(0.000000f, 1.000000f, 0.0f);
        // The long stroke runs from 0.7 down to -0.3; after a gap, the short one runs from -0.5 to
        // -0.7.
        GL.Vertex3(0.000000f, 0.700000f, 0.0f);
        GL.Vertex3(0.000000f, -0.300000f, 0.0f);
        GL.Vertex3(0.000000f, -0.500000f, 0.0f);
        GL.Vertex3(0.000000f, -0.700000f, 0.0f);
        GL.End();
    }
}
