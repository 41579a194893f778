/*
 * Builds a mesh of particleCount line segments scattered through a box. Start adds a MeshFilter
 * holding an empty mesh, and GenerateParticles fills that mesh, so GenerateParticles needs Start
 * to have run first.
 */
using UnityEngine;

public class RainSheet : MonoBehaviour {
    public int particleCount;

    public Vector3 particleExtents;
    public Vector3 particleVector;

    public Color headColor;
    public Color tailColor;

    protected MeshFilter meshFilter;

    public void Start()
    {
        Mesh mesh = new Mesh();
        mesh.name = "RainSheet";
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;

        GenerateParticles();
    }

    public void GenerateParticles()
    {
        int i, ii;

        Vector3[] vertices = new Vector3[particleCount*2];
        Vector3[] normals = new Vector3[particleCount*2];
        Vector2[] uvs = new Vector2[particleCount*2];
        int[] indices = new int[particleCount*2];
        Color[] colors = new Color[particleCount*2];          

        for (i = 0; i < particleCount; i++) {
            ii = i*2;

            // Each head is uniform within ±particleExtents on every axis, and its tail is the head
            // plus particleVector, so tails can reach outside the box; a particleCount of 0 yields
            // an empty mesh.
            vertices[ii] = new Vector3(Random.Range(-particleExtents.x, particleExtents.x), Random.Range(-particleExtents.y, particleExtents.y), Random.Range(-particleExtents.z, particleExtents.z));
            vertices[ii+1] = vertices[ii] + particleVector;
            
            indices[ii] = ii;
            indices[ii+1] = ii+1;
            
            colors[ii] = headColor;
            colors[ii+1] = tailColor;
            
            normals[ii] = -Vector3.forward;
            normals[ii+1] = -Vector3.forward;
        }

        Mesh mesh = meshFilter.mesh;

        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.normals = normals;
        // The uv array keeps its default zeros. The indices list the vertices in order, so
        // vertices 2i and 2i+1 form one line.
        mesh.uv = uvs;

        mesh.SetIndices(indices, MeshTopology.Lines, 0);
    }
}
