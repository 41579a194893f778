/*
 * Draws the marker's ring as a white outline in the z = 0 plane using GL line pairs, and reports
 * its bounding box through the two point overrides.
 */
using UnityEngine;

public class MarkerRing : Line {
    /// <summary>
    /// The box spans -1..1 on X and Y and is flat on Z; keep it in step with the vertices below.
    /// </summary>
    public override Vector3 GetMinPoint ()
    {
        return new Vector3(-1, -1, 0);
    }

    public override Vector3 GetMaxPoint ()
    {
        return new Vector3(1, 1, 0);
    }

    public override void OnDrawLines ()
    {
        // GL.LINES takes vertices two at a time, so changing the shape means adding or removing
        // whole pairs.
        GL.Begin(GL.LINES);
        // The color is set once before any vertex, so every segment shares it.
        GL.Color(new Color(1f, 1f, 1f, 1f));
        // The 64 vertices make 32 segments around a circle of radius 1, each spanning 11.25
        // degrees. The outline starts at (0, 1) and passes (-1, 0), (0, -1) and (1, 0). Each inner
        // point appears twice, as the end of one segment and the start of the next.
        GL.Vertex3(0, 1, 0);
        GL.Vertex3(-0.195089f, 0.980786f, 0f);
        GL.Vertex3(-0.195089f, 0.980786f, 0f);
        GL.Vertex3(-0.382682f, 0.923880f, 0f);
        GL.Vertex3(-0.382682f, 0.923880f, 0f);
        GL.Vertex3(-0.555569f, 0.831470f, 0f);
        GL.Vertex3(-0.555569f, 0.831470f, 0f);
        GL.Vertex3(-0.707106f, 0.707108f, 0f);
        GL.Vertex3(-0.707106f, 0.707108f, 0f);
        GL.Vertex3(-0.831469f, 0.555571f, 0f);
        GL.Vertex3(-0.831469f, 0.555571f, 0f);
        GL.Vertex3(-0.923879f, 0.382684f, 0f);
        GL.Vertex3(-0.923879f, 0.382684f, 0f);
        GL.Vertex3(-0.980785f, 0.195091f, 0f);
        GL.Vertex3(-0.980785f, 0.195091f, 0f);
        GL.Vertex3(-1, 0.000001f, 0f);
        GL.Vertex3(-1, 0.000001f, 0f);
        GL.Vertex3(-0.980785f, -0.195089f, 0f);
        GL.Vertex3(-0.980785f, -0.195089f, 0f);
        GL.Vertex3(-0.923880f, -0.382683f, 0f);
        GL.Vertex3(-0.923880f, -0.382683f, 0f);
        GL.Vertex3(-0.831470f, -0.555570f, 0f);
        GL.Vertex3(-0.831470f, -0.555570f, 0f);
        GL.Vertex3(-0.707107f, -0.707106f, 0f);
        GL.Vertex3(-0.707107f, -0.707106f, 0f);
        GL.Vertex3(-0.555571f, -0.831469f, 0f);
        GL.Vertex3(-0.555571f, -0.831469f, 0f);
        GL.Vertex3(-0.382684f, -0.923879f, 0f);
        GL.Vertex3(-0.382684f, -0.923879f, 0f);
        GL.Vertex3(-0.195091f, -0.980785f, 0f);
        GL.Vertex3(-0.195091f, -0.980785f, 0f);
        GL.Vertex3(0, -1, 0);
        GL.Vertex3(0, -1, 0);
        GL.Vertex3(0.195090f, -0.980785f, 0f);
        GL.Vertex3(0.195090f, -0.980785f, 0f);
        GL.Vertex3(0.382683f, -0.923880f, 0f);
        GL.Vertex3(0.382683f, -0.923880f, 0f);
        GL.Vertex3(0.555570f, -0.831470f, 0f);
        GL.Vertex3(0.555570f, -0.831470f, 0f);
        GL.Vertex3(0.707107f, -0.707107f, 0f);
        GL.Vertex3(0.707107f, -0.707107f, 0f);
        GL.Vertex3(0.831470f, -0.555570f, 0f);
        GL.Vertex3(0.831470f, -0.555570f, 0f);
        GL.Vertex3(0.923880f, -0.382683f, 0f);
        GL.Vertex3(0.923880f, -0.382683f, 0f);
        GL.Vertex3(0.980785f, -0.195090f, 0f);
        GL.Vertex3(0.980785f, -0.195090f, 0f);
        GL.Vertex3(1, 0.000000f, 0f);
        GL.Vertex3(1, 0.000000f, 0f);
        GL.Vertex3(0.980785f, 0.195090f, 0f);
        GL.Vertex3(0.980785f, 0.195090f, 0f);
        GL.Vertex3(0.923880f, 0.382684f, 0f);
        GL.Vertex3(0.923880f, 0.382684f, 0f);
        GL.Vertex3(0.831470f, 0.555570f, 0f);
        GL.Vertex3(0.831470f, 0.555570f, 0f);
        GL.Vertex3(0.707107f, 0.707107f, 0f);
        GL.Vertex3(0.707107f, 0.707107f, 0f);
        GL.Vertex3(0.555570f, 0.831470f, 0f);
        GL.Vertex3(0.555570f, 0.831470f, 0f);
        GL.Vertex3(0.382683f, 0.923880f, 0f);
        GL.Vertex3(0.382683f, 0.923880f, 0f);
        GL.Vertex3(0.195090f, 0.980785f, 0f);
        GL.Vertex3(0.195090f, 0.980785f, 0f);
        // This last vertex repeats the first, closing the outline without a gap.
        GL.Vertex3(0, 1, 0);
        GL.End();
    }
}
