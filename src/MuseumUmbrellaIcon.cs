/*
 * Draws the umbrella icon as white line segments inside the -1..1 square reported by the bounds
 * overrides. OnDrawLines uses GL.LINES, where each consecutive pair of vertices is a separate
 * segment, so every shared corner is written twice.
 */
using UnityEngine;

public class MuseumUmbrellaIcon : GUILine
{
    public override Vector3 GetMinPoint()
    {
        return new Vector3(-1, -1, 0);
    }
    
    public override Vector3 GetMaxPoint()
    {
        return new Vector3(1, 1, 0);
    }

    public override void OnDrawLines()
    {
        // Coordinates below lie in the icon's -1..1 space given by GetMinPoint and GetMaxPoint.
        GL.Begin(GL.LINES);
        GL.Color(new Color(1f, 1f, 1f, 1f));

        // Umbrella
        GL.Vertex3(0.000f, 1.000f, 0);
        // Twelve segments joining points every 30 degrees on the unit circle (0.866 is the cosine
        // of 30 degrees): six down the right side, then six back up the left.
        GL.Vertex3(0.500001f, 0.866025f, 0);
        GL.Vertex3(0.500001f, 0.866025f, 0);
        GL.Vertex3(0.866026f, 0.499999f, 0);
        GL.Vertex3(0.866026f, 0.499999f, 0);
        GL.Vertex3(1.000f, 0.000f, 0);
        GL.Vertex3(1.000f, 0.000f, 0);
        GL.Vertex3(0.866025f, -0.5f, 0);
        GL.Vertex3(0.866025f, -0.5f, 0);
        GL.Vertex3(0.500f, -0.866026f, 0);
        GL.Vertex3(0.500f, -0.866026f, 0);
        GL.Vertex3(0.000f, -1f, 0);
        
        GL.Vertex3(0.000f, -1f, 0);
        GL.Vertex3(-0.500f, -0.866025f, 0);
        GL.Vertex3(-0.500f, -0.866025f, 0);
        GL.Vertex3(-0.866025f, -0.500f, 0);
        GL.Vertex3(-0.866025f, -0.500f, 0);
        GL.Vertex3(-1.000f, 0.000f, 0);
        GL.Vertex3(-1.000f, 0.000f, 0);
        GL.Vertex3(-0.866025f, 0.500f, 0);
        GL.Vertex3(-0.866025f, 0.500f, 0);
        GL.Vertex3(-0.500f, 0.866025f, 0);
        GL.Vertex3(-0.500f, 0.866025f, 0);
        GL.Vertex3(0.000f, 1.000f, 0);
        
        // Ten segments forming a closed outline; the final vertex repeats the first.
        GL.Vertex3(0.314449f, -0.055437f, 0);
        GL.Vertex3(0.137597f, -0.067644f, 0);
        GL.Vertex3(0.137597f, -0.067644f, 0);
        GL.Vertex3(0.039255f, 0.07985f, 0);
        GL.Vertex3(0.039255f, 0.07985f, 0);
        GL.Vertex3(-0.137597f, 0.067643f, 0);
        GL.Vertex3(-0.137597f, 0.067643f, 0);
        GL.Vertex3(-0.23594f, 0.215137f, 0);
        GL.Vertex3(-0.23594f, 0.215137f, 0);
        GL.Vertex3(-0.412792f, 0.202931f, 0);
        GL.Vertex3(-0.412792f, 0.202931f, 0);
        GL.Vertex3(-0.124838f, 0.44618f, 0);
        GL.Vertex3(-0.124838f, 0.44618f, 0);
        GL.Vertex3(0.202931f, 0.412792f, 0);
        GL.Vertex3(0.202931f, 0.412792f, 0);
        GL.Vertex3(0.429546f, 0.173641f, 0);
        GL.Vertex3(0.429546f, 0.173641f, 0);
        GL.Vertex3(0.412792f, -0.202931f, 0);
        GL.Vertex3(0.412792f, -0.202931f, 0);
        GL.Vertex3(0.314449f, -0.055437f, 0);
 
        // Three connected segments that stay open rather than closing back to their start.
        GL.Vertex3(-0.039354f, -0.080053f, 0);
        GL.Vertex3(-0.167631f, -0.340987f, 0);
        GL.Vertex3(-0.167631f, -0.340987f, 0);
        GL.Vertex3(-0.28855f, -0.384921f, 0);
        GL.Vertex3(-0.28855f, -0.384921f, 0);
        GL.Vertex3(-0.329974f, -0.263386f, 0);
        
        // The 50 vertices above (24, 20 and 6 per group) pair up evenly, leaving no vertex without
        // a partner.
        GL.End();    
    }
}
