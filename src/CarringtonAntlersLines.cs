/*
 * Draws a fixed wireframe shape as coloured GL line segments, with bounds given as constants. The
 * GetMinPoint and GetMaxPoint constants equal the smallest and largest vertex coordinates on each
 * axis.
 */
using UnityEngine;

public class CarringtonAntlersLines : Line
{
	public override Vector3 GetMinPoint()
	{
		return new Vector3(
			-0.105002f,
			-0.705475f,
			-0.025300f);
	}

	public override Vector3 GetMaxPoint()
	{
		return new Vector3(
			1.101539f,
			0.705475f,
			0.396872f);
	}

	public override void OnDrawLines()
	{
		// GL.LINES turns each pair of vertices into its own segment, so a point shared by two
		// segments is given twice.
		GL.Begin(GL.LINES);
		GL.Color(new Color(0.556863f, 0.517647f, 0.470588f));
		GL.Vertex3(0.618324f, -0.305535f, 0.208158f);
		GL.Vertex3(0.578777f, -0.464790f, 0.037825f);
		GL.Vertex3(0.578777f, -0.464790f, 0.037825f);
		GL.Vertex3(0.298913f, -0.376724f, -0.007521f);
		GL.Vertex3(0.298913f, -0.376724f, -0.007521f);
		GL.Vertex3(0.334495f, -0.546770f, 0.106333f);
		GL.Vertex3(0.334495f, -0.546770f, 0.106333f);
		GL.Vertex3(0.410165f, -0.705475f, 0.212777f);
		GL.Vertex3(1.101539f, -0.563691f, 0.396871f);
		GL.Vertex3(0.983622f, -0.626275f, 0.267857f);
		GL.Vertex3(0.983622f, -0.626275f, 0.267857f);
		GL.Vertex3(0.860256f, -0.610725f, 0.175871f);
		GL.Vertex3(0.860256f, -0.610725f, 0.175871f);
		GL.Vertex3(0.844751f, -0.436332f, 0.218839f);
		GL.Vertex3(0.298913f, -0.376724f, -0.007521f);
		GL.Vertex3(0.031615f, -0.123586f, -0.018336f);
		GL.Vertex3(0.031615f, -0.123586f, -0.018336f);
		GL.Vertex3(-0.066882f, -0.210262f, 0.037342f);
		GL.Vertex3(-0.066882f, -0.210262f, 0.037342f);
		GL.Vertex3(-0.105002f, -0.303781f, 0.131691f);
		GL.Vertex3(0.031615f, -0.123586f, -0.018336f);
		GL.Vertex3(0.000000f, 0.000000f, -0.025300f);
		GL.Vertex3(0.000000f, 0.000000f, -0.025300f);
		GL.Vertex3(0.031616f, 0.123586f, -0.018336f);
		GL.Vertex3(0.031616f, 0.123586f, -0.018336f);
		GL.Vertex3(-0.066882f, 0.210262f, 0.037342f);
		GL.Vertex3(-0.066882f, 0.210262f, 0.037342f);
		GL.Vertex3(-0.105002f, 0.303781f, 0.131692f);
		GL.Vertex3(0.031616f, 0.123586f, -0.018336f);
		GL.Vertex3(0.298913f, 0.376724f, -0.007521f);
		GL.Vertex3(0.298913f, 0.376724f, -0.007521f);
		GL.Vertex3(0.334496f, 0.546770f, 0.106333f);
		GL.Vertex3(0.334496f, 0.546770f, 0.106333f);
		GL.Vertex3(0.410165f, 0.705475f, 0.212778f);
		GL.Vertex3(0.298913f, 0.376724f, -0.007521f);
		GL.Vertex3(0.578777f, 0.464790f, 0.037825f);
		GL.Vertex3(0.578777f, 0.464790f, 0.037825f);
		GL.Vertex3(0.618324f, 0.305535f, 0.208158f);
		GL.Vertex3(1.101539f, 0.563691f, 0.396872f);
		GL.Vertex3(0.983623f, 0.626274f, 0.267858f);
		GL.Vertex3(0.983623f, 0.626274f, 0.267858f);
		GL.Vertex3(0.860257f, 0.610724f, 0.175871f);
		GL.Vertex3(0.860257f, 0.610724f, 0.175871f);
		GL.Vertex3(0.844752f, 0.436331f, 0.218839f);
		GL.Vertex3(0.578777f, -0.464790f, 0.037825f);
		GL.Vertex3(0.860256f, -0.610725f, 0.175871f);
		GL.Vertex3(0.578777f, 0.464790f, 0.037825f);
		GL.Vertex3(0.860257f, 0.610724f, 0.175871f);
		GL.End();
	}
}
