/*
 * Builds one arc-shaped slice of a ring-shaped tunnel as a line mesh and feeds its material every
 * frame. BuildMesh sweeps circular cross-sections of the tube around the Y axis between this
 * section's start and end angles, adds a white polyline along the tube's bottom, and assigns the
 * mesh. Update depends on BuildMesh having run and on parent being set. It copies neighbouring U,
 * V and W samples and the section settings into the material and recentres the bounds. When the
 * Player enters the trigger, the section index is reported back to parent.
 */
using UnityEngine;

public class UnderworldTunnelSection : MonoBehaviour {

	[HideInInspector]
	public UnderworldTunnel parent;

	[HideInInspector]
	public int sectionIndex;

	protected MeshFilter meshFilter;

	// cylinder settings
	[HideInInspector]
	public int sections = 16;
	[HideInInspector]
	public int segments = 32;
	[HideInInspector]
	public int segmentVertices = 64;
	
	// tunnel settings
	[HideInInspector]
	public float tunnelRadius = 1.0f;
	[HideInInspector]
	public float circleRadius = 10.0f;

	/// <summary>
	/// Vertex layout: segments rings of segmentVertices points each, then segments+1 bottom-line
	/// points; the colour and index loops below rely on this order.
	/// </summary>
	public void BuildMesh()
	{
		Mesh mesh = new Mesh();
		int i;

		float u,v,angle;
		float startAngle, endAngle;
		float sinEnd, cosEnd;
		Vector3 p = Vector3.zero;
		Vector3 n = Vector3.zero;
		Vector2 uv = Vector2.zero;
		
		// The section covers 1/sections of a full turn; with 16 sections, index 2 spans 45° to
		// 67.5°.
		startAngle = 360.0f/sections * Mathf.Deg2Rad * sectionIndex;
		endAngle = 360.0f/sections * Mathf.Deg2Rad * (sectionIndex+1);

		// With 32 segments of 64 vertices this gives 2048 ring vertices plus 33 bottom-line
		// vertices, 2081 in all.
		int vertexCount = segments * segmentVertices + segments + 1;

		// Each ring needs segmentVertices lines (2 indices each, including the closing line), and
		// the bottom line has segments lines.
		int[] indices = new int[segmentVertices * 2 * segments + segments * 2];
		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		Color[] colors = new Color[vertexCount];

		// Ring vertices get a dim grey with 0.2 alpha, and the trailing bottom-line vertices get
		// white.
		for(int c = 0; c < vertexCount - (segments + 1); c++)
			colors[c] = new Color(0.2f,0.2f,0.2f,0.2f);
		for(int c = vertexCount - (segments + 1); c < vertexCount; c++)
			colors[c] = Color.white;

		i = 0;
		for(int seg = 0; seg < segments; seg++)
		{	
			for(int segVert = 0; segVert < segmentVertices; segVert++)
			{
				u = (float)segVert/(float)segmentVertices;
				// v stops at (segments-1)/segments, so the last ring sits one step short of
				// endAngle.
				v = (float)seg/(float)segments;
				uv = new Vector2(u,v);

				// point on a circle
				n = Vector3.zero;
				// At u=0 the normal points straight down (0,-1,0), and it turns around the
				// cross-section as u grows.
				n.x = Mathf.Sin(u * Mathf.PI * 2.0f);
				n.y = -Mathf.Cos(u * Mathf.PI * 2.0f);

				// scale point on circle to tunnel radius and offset it
				p = Vector3.zero;
				// The circle is pushed out to circleRadius along X before rotation, so the tube
				// centre lies on a ring of that radius.
				p.x = n.x * tunnelRadius + circleRadius;
				p.y = n.y * tunnelRadius;

				// generate geometry
				float tx, tz;
				tx = p.x;
				tz = p.z;
				angle = Mathf.Lerp(startAngle, endAngle, v);
				sinEnd = Mathf.Sin(angle);
				cosEnd = Mathf.Cos(angle);
				// Rotates the point about the Y axis in the XZ plane; the normal gets the same
				// rotation below.
				tx = cosEnd * p.x - sinEnd * p.z;
				tz = sinEnd * p.x + cosEnd * p.z;
				p.x = tx;
				p.z = tz;

				tx = n.x;
				tz = n.z;
				tx = cosEnd * n.x - sinEnd * n.z;
				tz = sinEnd * n.x + cosEnd * n.z;
				n.x = tx;
				n.z = tz;

				// offset sections
				uv.y *= 1.0f / sections;
				// Maps v into this section's share of the texture: uv.y = (v + sectionIndex) /
				// sections, e.g. v=0.5, index 2, 16 sections gives 0.15625.
				uv.y += 1.0f / sections * sectionIndex;

				vertices[i] = p;
				normals[i] = n;
				uvs[i] = uv;
				i++;
			}
		}

		// close ring
		for(int seg = 0; seg < segments+1; seg++)
		{	
			u = 0.0f;
			v = (float)seg/(float)segments;
			uv = new Vector2(u,v);

			// These points sit at the tube's bottom, the same spot as each ring's u=0 vertex.
			// Their v runs from 0 to 1 inclusive, so the line reaches endAngle.
			n = Vector3.up;
			p = Vector3.zero;
			p.x = circleRadius;
			p.y = -tunnelRadius;

			// generate geometry
			float tx, tz;
			tx = p.x;
			tz = p.z;
			angle = Mathf.Lerp(startAngle, endAngle, v);
			sinEnd = Mathf.Sin(angle);
			cosEnd = Mathf.Cos(angle);
			tx = cosEnd * p.x - sinEnd * p.z;
			tz = sinEnd * p.x + cosEnd * p.z;
			p.x = tx;
			p.z = tz;

			// offset sections
			uv.y *= 1.0f / sections;
			uv.y += 1.0f / sections * sectionIndex;

			vertices[i] = p;
			normals[i] = n;
			uvs[i] = uv;
			i++;
		}
		

		// build line indices: 2 indices into vertex array for each line
		i = 0;
	
		// For every line segment ...
		for (int j = 0; j < segments; ++j)
		{
			// Determine first vertex belonging to current line segment,
			// the start index
			int sidx = j * segmentVertices;
		
			// Joins each vertex to the next within one ring.
			for (int k = 0; k < segmentVertices - 1; ++k)
			{
				indices[i] = sidx + k;
				i++;
				indices[i] = sidx + k + 1;
				i++;
			}
		
			// Last line is between last and first vertex of segment, which
			// has no ensuing index in the vertex array.
			indices[i] = sidx + segmentVertices - 1;
			// This closing pair links the ring's last vertex back to its first.
			i++;
		
			indices[i] = sidx;
			i++;
		}

		// and close ring
		int closeRingStart = vertexCount - (segments+1);
		// Chains the segments+1 bottom points with segments lines.
		for(int j = 0; j < segments; j++)
		{
			indices[i] = closeRingStart + j;
			i++;
			indices[i] = closeRingStart + j + 1;
			i++;
		}
		
	
		// Assign vertex and index arrays to mesh
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.colors = colors;
		// Uses line topology, so the tunnel is drawn as wireframe rings rather than surfaces.
		mesh.SetIndices(indices, MeshTopology.Lines, 0);

		
		// Update reads meshFilter, so BuildMesh must run before the first Update.
		meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh = mesh;
	}

	public void Update()
	{
		Vector4 samplesU = Vector4.zero; 
		Vector4 samplesV = Vector4.zero; 
		Vector4 samplesW = Vector4.zero;
		
		// Packs four consecutive samples for the shader, from one section before this one to two
		// after.
		samplesU.x = parent.samplesU.Sample(sectionIndex-1);
		samplesU.y = parent.samplesU.Sample(sectionIndex);
		samplesU.z = parent.samplesU.Sample(sectionIndex+1);
		samplesU.w = parent.samplesU.Sample(sectionIndex+2);

		samplesV.x = parent.samplesV.Sample(sectionIndex-1);
		samplesV.y = parent.samplesV.Sample(sectionIndex);
		samplesV.z = parent.samplesV.Sample(sectionIndex+1);
		samplesV.w = parent.samplesV.Sample(sectionIndex+2);
		
		samplesW.x = parent.samplesW.Sample(sectionIndex-1);
		samplesW.y = parent.samplesW.Sample(sectionIndex);
		samplesW.z = parent.samplesW.Sample(sectionIndex+1);
		samplesW.w = parent.samplesW.Sample(sectionIndex+2);

		renderer.material.SetFloat("_Sections", sections);
		renderer.material.SetFloat("_SectionIndex", sectionIndex);
		renderer.material.SetFloat("_TunnelRadius", tunnelRadius);
		renderer.material.SetVector("_SamplesU", samplesU);
		renderer.material.SetVector("_SamplesV", samplesV);
		renderer.material.SetVector("_SamplesW", samplesW);

		// update the mesh bounds to the parent's average depth
		Bounds bounds = meshFilter.mesh.bounds;
		// Only the bounds centre's height changes, set to parent.averageDepth; the extents from
		// the built mesh are kept.
		Vector3 bc = bounds.center;
		bc.y = parent.averageDepth;
		bounds.center = bc;
		meshFilter.mesh.bounds = bounds;
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only colliders tagged "Player" mark the section as visited.
		if(other.tag == "Player")
		{
			parent.OnSectionVisited(sectionIndex);
		}
	}
}
