using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class GUIMesh : Primitive {
	public bool screenSpace = false;
	public bool correctAspectRatio = false;
	protected MeshFilter meshFilter;
	
	public Vector2 screenOffset = Vector2.zero;

	public virtual void Start() {
		meshFilter = GetComponent<MeshFilter>();
	}

	// use oblique projection on the XY plane
	public override void OnDrawPrimitive() {	
		if (renderer.enabled) {
			// get mesh attributes
			Mesh mesh = meshFilter.sharedMesh;
			int[] indices = mesh.triangles;
			Color[] colors = mesh.colors;
			Vector3[] vertices = mesh.vertices;

			// save transform
			float aspectRatio = Camera.main.pixelWidth / Camera.main.pixelHeight;
			Vector3 p1 = this.transform.position;

			// convert position to SCALED NORMALIZED screen space
			Vector3 p2 = p1;
			if (!screenSpace) {
				// transform from screen to viewport
				p2 = Camera.main.WorldToViewportPoint(p1);
			}

			if (correctAspectRatio) {
				// scale aspect ratio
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

			GL.Begin(GL.TRIANGLES);						// start triangles
				for (int i = 0 ; i < indices.Length; i++) {
					int v = indices[i];					// (indirection)

					// draw
					GL.Color(colors[v]);
					GL.Vertex(vertices[v]);
				}
			GL.End();

			GL.PopMatrix();

			// reload transform
			this.transform.position = p1;
		}
	}

	// always draws
	public override bool isVisible(Plane[] planes) {
		return true;
	}
}
