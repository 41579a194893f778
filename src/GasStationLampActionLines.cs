/*
 * Draws a fixed line figure in a unit square centred on the origin: an outer 16-sided ring, an
 * inner 16-sided ring and eight short radial ticks, all in opaque white. GetMinPoint and
 * GetMaxPoint report the square's corners, which match the outer ring's extent.
 */
using UnityEngine;

public class GasStationLampActionLines : GUILine
{
	public override Vector3 GetMinPoint()
	{
		return new Vector3(-.5f, -.5f, 0);
	}

	public override Vector3 GetMaxPoint()
	{
		return new Vector3(.5f, .5f, 0);
	}

	public override void OnDrawLines()
	{
		// GL.LINES turns each consecutive pair of vertices into its own segment, so shared ring
		// corners are sent twice: 40 segments from 80 vertices.
		GL.Begin(GL.LINES);
		GL.Color(new Color(1, 1, 1, 1));
		// Outer ring: 16 points at distance 0.5 from the centre, 22.5 degrees apart, starting at
		// the top and running counter-clockwise; for example (0.4619400, 0.1913420) lies 0.5 away,
		// since 0.4619² + 0.1913² ≈ 0.25.
		GL.Vertex3(0f,0.5f,0f);GL.Vertex3(-0.1913410f,0.4619400f,0f);
		GL.Vertex3(-0.1913410f,0.4619400f,0f);GL.Vertex3(-0.3535530f,0.3535540f,0f);
		GL.Vertex3(-0.3535530f,0.3535540f,0f);GL.Vertex3(-0.4619400f,0.1913420f,0f);
		GL.Vertex3(-0.4619400f,0.1913420f,0f);GL.Vertex3(-0.5f,0f,0f);
		GL.Vertex3(-0.5f,0f,0f);GL.Vertex3(-0.4619400f,-0.1913420f,0f);
		GL.Vertex3(-0.4619400f,-0.1913420f,0f);GL.Vertex3(-0.3535540f,-0.3535540f,0f);
		GL.Vertex3(-0.3535540f,-0.3535540f,0f);GL.Vertex3(-0.1913420f,-0.4619400f,0f);
		GL.Vertex3(-0.1913420f,-0.4619400f,0f);GL.Vertex3(0f,-0.5f,0f);
		GL.Vertex3(0f,-0.5f,0f);GL.Vertex3(0.1913420f,-0.4619400f,0f);
		GL.Vertex3(0.1913420f,-0.4619400f,0f);GL.Vertex3(0.3535530f,-0.3535530f,0f);
		GL.Vertex3(0.3535530f,-0.3535530f,0f);GL.Vertex3(0.4619400f,-0.1913420f,0f);
		GL.Vertex3(0.4619400f,-0.1913420f,0f);GL.Vertex3(0.5f,0f,0f);
		GL.Vertex3(0.5f,0f,0f);GL.Vertex3(0.4619400f,0.1913420f,0f);
		GL.Vertex3(0.4619400f,0.1913420f,0f);GL.Vertex3(0.3535530f,0.3535530f,0f);
		GL.Vertex3(0.3535530f,0.3535530f,0f);GL.Vertex3(0.1913420f,0.4619400f,0f);
		GL.Vertex3(0.1913420f,0.4619400f,0f);GL.Vertex3(0f,0.5f,0f);
		// Inner ring through the same 16 angles at radius 0.105.
		GL.Vertex3(0f,0.105f,0f);GL.Vertex3(-0.0401820f,0.0970070f,0f);
		GL.Vertex3(-0.0401820f,0.0970070f,0f);GL.Vertex3(-0.0742460f,0.0742460f,0f);
		GL.Vertex3(-0.0742460f,0.0742460f,0f);GL.Vertex3(-0.0970070f,0.0401820f,0f);
		GL.Vertex3(-0.0970070f,0.0401820f,0f);GL.Vertex3(-0.105f,0f,0f);
		GL.Vertex3(-0.105f,0f,0f);GL.Vertex3(-0.0970070f,-0.0401820f,0f);
		GL.Vertex3(-0.0970070f,-0.0401820f,0f);GL.Vertex3(-0.0742460f,-0.0742460f,0f);
		GL.Vertex3(-0.0742460f,-0.0742460f,0f);GL.Vertex3(-0.0401820f,-0.0970070f,0f);
		GL.Vertex3(-0.0401820f,-0.0970070f,0f);GL.Vertex3(0f,-0.105f,0f);
		GL.Vertex3(0f,-0.105f,0f);GL.Vertex3(0.0401820f,-0.0970070f,0f);
		GL.Vertex3(0.0401820f,-0.0970070f,0f);GL.Vertex3(0.0742460f,-0.0742460f,0f);
		GL.Vertex3(0.0742460f,-0.0742460f,0f);GL.Vertex3(0.0970070f,-0.0401820f,0f);
		GL.Vertex3(0.0970070f,-0.0401820f,0f);GL.Vertex3(0.105f,0f,0f);
		GL.Vertex3(0.105f,0f,0f);GL.Vertex3(0.0970070f,0.0401820f,0f);
		GL.Vertex3(0.0970070f,0.0401820f,0f);GL.Vertex3(0.0742460f,0.0742460f,0f);
		GL.Vertex3(0.0742460f,0.0742460f,0f);GL.Vertex3(0.0401820f,0.0970070f,0f);
		GL.Vertex3(0.0401820f,0.0970070f,0f);GL.Vertex3(0f,0.105f,0f);
		// Four axis-aligned ticks run from radius 0.2 to 0.3.
		GL.Vertex3(0f,0.2f,0f);GL.Vertex3(0f,0.3f,0f);
		GL.Vertex3(-0.2f,0f,0f);GL.Vertex3(-0.3f,0f,0f);
		GL.Vertex3(0f,-0.2f,0f);GL.Vertex3(0f,-0.3f,0f);
		GL.Vertex3(0.2f,0f,0f);GL.Vertex3(0.3f,0f,0f);
		// The diagonal ticks span the same radii: 0.1414210 × √2 ≈ 0.2 and 0.2121320 × √2 ≈ 0.3.
		GL.Vertex3(-0.1414210f,0.1414210f,0f);GL.Vertex3(-0.2121320f,0.2121320f,0f);
		GL.Vertex3(-0.1414210f,-0.1414210f,0f);GL.Vertex3(-0.2121320f,-0.2121320f,0f);
		GL.Vertex3(0.1414210f,-0.1414210f,0f);GL.Vertex3(0.2121320f,-0.2121320f,0f);
		GL.Vertex3(0.1414210f,0.1414210f,0f);GL.Vertex3(0.2121320f,0.2121320f,0f);
		GL.End();
	}
}
