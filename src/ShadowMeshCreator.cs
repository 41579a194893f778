using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a closed shadow-volume mesh. Every triangle gets its own vertices and flat normal, and a
/// zero-area quad is inserted along each shared edge.
/// </summary>
public static class ShadowMeshCreator
{
	/// <summary>
	/// Returns null unless every triangle ends up with exactly three matched edges. This means an
	/// open mesh is rejected.
	/// </summary>
	public static Mesh CalculateShadowMesh(Mesh reference, float boundsMargin)
	{
		Vector3[] originalVertices = reference.vertices;
		BoneWeight[] originalBoneWeights = reference.boneWeights;
		int[] originalIndices = reference.triangles;

		bool hasBoneWeights = originalBoneWeights.Length > 0;

		// Unwelded, with one vertex per index. A 12-triangle cube gives 36 vertices.
		Vector3[] vertices = new Vector3[originalIndices.Length];
		Vector3[] normals = new Vector3[originalIndices.Length];
		BoneWeight[] boneWeights = null;
		if (hasBoneWeights)
			boneWeights = new BoneWeight[originalIndices.Length];

		int[] indices = new int[originalIndices.Length];

		int triCount = originalIndices.Length / 3;

		// first copy all vertices and build indices
		for (int i = 0; i < originalIndices.Length; i++)
		{
			// this might be deviating from the face normals near the edges, but won't be a problem
			// because the shadow volume will be rendered only if the start point, end point / end planes
			// are visible
			vertices[i] = originalVertices[originalIndices[i]];
			indices[i] = i;
		}
		
		// construct face normals in 3 steps for vertex normals
		for (int i = 0; i < triCount; i++)
		{
			int i1 = i * 3;
			int i2 = i * 3 + 1;
			int i3 = i * 3 + 2;
			
			// The winding order decides which way the normal faces. A zero-area triangle
			// normalises to a zero vector.
			Vector3 fn = Vector3.Cross(vertices[i2] - vertices[i1], vertices[i3] - vertices[i1]);
			fn.Normalize();
			
			normals[i1] = fn;
			normals[i2] = fn;
			normals[i3] = fn;
		}
		
		// update bone weights as well
		if (hasBoneWeights)
		{
			for (int i = 0; i < originalIndices.Length; i++)
			{
				boneWeights[i] = originalBoneWeights[originalIndices[i]];
			}
		}
		
		List<int> newIndices = new List<int>(indices);
		int[] edgeAIndices = new int[3];
		int[] edgeBIndices = new int[3];
		int[] edgeFound = new int[triCount];
		
		//check for adjacent triangles and insert quads at their shared edges
		for (int i = 0; i < triCount; i++)
		{
			//get indices for first and compare
			edgeAIndices[0] = i * 3;
			edgeAIndices[1] = i * 3 + 1;
			edgeAIndices[2] = i * 3 + 2;
			
			// Compares every pair of triangles, which is quadratic in the triangle count.
			for (int j = i + 1; j < triCount; j++)
			{
				//get indices for second
				edgeBIndices[0] = j * 3;
				edgeBIndices[1] = j * 3 + 1;
				edgeBIndices[2] = j * 3 + 2;
				
				//compare every edge of a to b
				for (int ii = 0; ii < 3; ii++)
				{
					for (int jj = 0; jj < 3; jj++)
					{
						//get compare indices
						int i0 = edgeAIndices[ii];
						int i1 = edgeAIndices[(ii + 1) % 3];
						
						int j0 = edgeBIndices[jj];
						int j1 = edgeBIndices[(jj + 1) % 3];
						
						//check if edge match
						if (vertices[i0] == vertices[j1] && vertices[i1] == vertices[j0])
						{
							newIndices.Add(i0);
							newIndices.Add(j1);
							newIndices.Add(i1);
							newIndices.Add(i1);
							newIndices.Add(j1);
							newIndices.Add(j0);
							
							edgeFound[i]++;
							edgeFound[j]++;
							
							// Stops comparing this pair after its first shared edge, so each pair
							// counts at most one edge.
							ii = 3;
							break;
						}
					}
				}
			}
		}
		
		//check if border profile is closed
		for (int i = 0; i < triCount; i++)
		{
			// Any count other than 3 means a border edge or an edge matched more than once.
			if (edgeFound[i] != 3)
			{
				return null;
			}
		}
		
		// build final mesh
		Mesh shadowMesh = new Mesh();
		shadowMesh.name = reference.name + "Shadow";
		shadowMesh.vertices = vertices;
		shadowMesh.normals = normals;
		if (hasBoneWeights)
		{
			shadowMesh.boneWeights = boneWeights;
			// The bind poses must accompany the copied bone weights for skinning.
			shadowMesh.bindposes = reference.bindposes;
		}
		
		shadowMesh.triangles = newIndices.ToArray();
		
		// update bounds with margin
		Bounds bounds = shadowMesh.bounds;
		// Expand grows the total size by boundsMargin, which is half the margin on each side.
		bounds.Expand(boundsMargin);
		shadowMesh.bounds = bounds;
		
		return shadowMesh;
	}

}
