/*
 * Sets each vertex's U to the running distance along the vertices in array order and V to 0.5, so
 * a texture repeats by length along the line. Vertices at (0,0,0), (1,0,0) and (1,2,0) get U
 * values 0, 1 and 3. The mesh needs at least one vertex.
 */
using UnityEngine;

public class XanaduVectorLines : MonoBehaviour {

	public void Start()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;

		float uvX = 0.0f;
		Vector3[] vertices = mesh.vertices;

		Vector2[] uvs = new Vector2[mesh.vertexCount];
		Vector3 previousVertex = vertices[0];
		uvs[0] = new Vector2(0.0f, 0.5f);
		
		for(int i=1; i < mesh.vertexCount; i++)
		{
			uvX += Vector3.Distance(previousVertex, vertices[i]);
			uvs[i] = new Vector2(uvX, 0.5f);
			previousVertex = vertices[i];
		}

		mesh.uv = uvs;
		meshFilter.mesh = mesh;
	}
}
