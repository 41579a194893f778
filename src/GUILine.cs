using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class GUILine : Line {
	public bool screenSpace = false;
	public bool correctAspectRatio = false;
	public Vector2 screenOffset = Vector2.zero;

	// transform from screen space to SCALED NORMALIZED screen space, call OnDrawLines
	public override void Render(RenderPass p, Plane[] planes) {
		if (p == pass) {
			// save transform
			Vector3 p1 = this.transform.position;

			// convert position to SCALED NORMALIZED screen space
			Vector3 p2 = p1;
			float aspectRatio = Camera.main.pixelWidth / Camera.main.pixelHeight;

			if (!screenSpace) {
				// screen to viewport
				p2 = Camera.main.WorldToViewportPoint(p1);
			}

			if (correctAspectRatio) {
				// scale aspect
				p2.x *= aspectRatio;
			}

			// forward offset
			p2.z *= 0.001f;

			// screen offset
			p2.x += screenOffset.x;
			p2.y += screenOffset.y;

			// set transform
			this.transform.position = p2;				// scaled normalized coords

			// calculate matrix
			Matrix4x4 matrix = Matrix4x4.Scale(new Vector3(correctAspectRatio ? (1f / aspectRatio) : 1f, 1f, 1f)) * this.transform.localToWorldMatrix;

			// and draw
			GL.PushMatrix();
			this.renderer.material.SetPass(0);			// allow non-control line properties
			GL.LoadOrtho();								// load ortho to match screen space
			GL.MultMatrix(matrix);						// apply scaled transform

			OnDrawLines();								// call overridable method

			GL.PopMatrix();

			// reload transform
			this.transform.position = p1;
		}
	}
}
