/*
 * Builds a point mesh of starCount stars, each 400 units from the origin, with random grey
 * brightness.
 */
using UnityEngine;

public class MeteorSightingStars : MonoBehaviour {
	public int starCount;
	
	public void Start () {
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[starCount];
		Color[] colors = new Color[starCount];
		int[] indices = new int[starCount];
		
		for (int i = 0; i < starCount; i++) {
			Vector3 vertex = new Vector3(0, 0, 400);
			float latitude = Random.value;
			// Cubing bunches stars near zero, e.g. 0.5 becomes 0.125, about 3 degrees after the
			// ×25 below; with the jitter the band reaches about ±25.6 degrees.
			latitude = latitude * latitude * latitude;
			latitude *= Random.value < 0.5f ? -1 : 1;
			latitude += (Random.value * 2 - 1) * 0.025f;
			Quaternion rot = Quaternion.Euler(Random.value * 360, 0, 0);
			rot *= Quaternion.Euler(0, latitude * 25, 0);
			Matrix4x4 m = Matrix4x4.TRS(
				Vector3.zero,
				rot,
				Vector3.one
			);
			vertex = m.MultiplyPoint3x4(vertex);
			vertices[i] = vertex;
		}
		
		mesh.vertices = vertices;
		
		for (int i = 0; i < starCount; i++) {
			// Multiplying white also scales alpha to the same 0.25 to 1 range.
			colors[i] = Color.white * Random.Range(0.25f, 1);
		}
		
		mesh.colors = colors;
		
		for (int i = 0; i < starCount; i++) {
			indices[i] = i;
		}
		
		mesh.SetIndices(indices, MeshTopology.Points, 0);
		GetComponent<MeshFilter>().mesh = mesh;
	}
}
