/*
 * Draws the stake as GL line pairs in one fixed opaque color: a slightly zigzagging shaft from z 0
 * to 0.6 in four segments, then two crossing 0.1-long strokes at its top. The bounding points
 * enclose exactly these vertices, and the cross sets the ±0.05 in x and y.
 */
using UnityEngine;

public class MarkerStake : Line {
    public override Vector3 GetMinPoint ()
    {
        return new Vector3(-0.05f, -0.05f, 0f);
    }

    public override Vector3 GetMaxPoint ()
    {
        return new Vector3(0.05f, 0.05f, 0.6f);
    }

    public override void OnDrawLines ()
    {
        GL.Begin(GL.LINES);
        GL.Color(new Color(0.756863f, 0.690196f, 0.596078f, 1f));
        GL.Vertex3(0.0000000f, 0.0000000f, 0.0000000f);
        GL.Vertex3(0.0060750f, -0.0101250f, 0.1500000f);
        GL.Vertex3(0.0060750f, -0.0101250f, 0.1500000f);
        GL.Vertex3(0.0000000f, 0.0000000f, 0.3000000f);
        GL.Vertex3(0.0000000f, 0.0000000f, 0.3000000f);
        GL.Vertex3(-0.0081000f, 0.0060750f, 0.4500000f);
        GL.Vertex3(-0.0081000f, 0.0060750f, 0.4500000f);
        GL.Vertex3(0.0000000f, 0.0000000f, 0.6000000f);
        GL.Vertex3(0.0500000f, 0.0000000f, 0.5000000f + 0.1000000f);
        GL.Vertex3(-0.0500000f, 0.0000000f, 0.5000000f + 0.1000000f);
        GL.Vertex3(0.0000000f, 0.0500000f, 0.5000000f + 0.1000000f);
        GL.Vertex3(0.0000000f, -0.0500000f, 0.5000000f + 0.1000000f);
        GL.End();
    }
}
