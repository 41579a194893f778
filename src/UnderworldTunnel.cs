using UnityEngine;

/// <summary>
/// The ring tunnel of the underworld, drawn in lines: at start it makes one child per section, each
/// an arc of the ring with its own line mesh and a trigger over it. The sections bend the tube by
/// one noise sample per section around the ring and report the player entering them.
/// </summary>
public class UnderworldTunnel : MonoBehaviour {

	// cylinder settings
	public int sections = 16;
	public int segments = 32;
	public int segmentVertices = 64;

	// tunnel settings
	public float tunnelRadius = 1.0f;
	public float circleRadius = 10.0f;

	public Material sectionMaterial;

	// One sample per section around the ring; V is the vertical one.
	[HideInInspector]
	public Noise1 samplesU;
	[HideInInspector]
	public Noise1 samplesV;
	[HideInInspector]
	public Noise1 samplesW;
	[HideInInspector]
	public float averageDepth;

	// The section the player entered last, -1 before any.
	[HideInInspector]
	public int currentSection = -1;

	public void Start()
	{
		samplesU = new Noise1(sections);
		samplesV = new Noise1(sections);
		samplesW = new Noise1(sections);

		averageDepth = 0.0f;
		foreach(float s in samplesV.samples)
			averageDepth += s;
		averageDepth /= sections;

		for(int i = 0; i < sections; i++)
		{
			GameObject go = new GameObject("Section" + i);
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = sectionMaterial;

			UnderworldTunnelSection section = go.AddComponent<UnderworldTunnelSection>();
			section.parent = this;
			section.sectionIndex = i;
			section.sections = sections;
			section.segments = segments;
			section.segmentVertices = segmentVertices;
			section.tunnelRadius = tunnelRadius;
			section.circleRadius = circleRadius;
			// the section's Update reads the mesh, so it is built at once
			section.BuildMesh();

			Bounds bounds = go.GetComponent<MeshFilter>().sharedMesh.bounds;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = bounds.center;
			box.size = bounds.size;
		}
	}

	public void OnSectionVisited(int index)
	{
		currentSection = index;
	}
}
