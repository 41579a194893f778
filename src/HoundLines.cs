/*
 * Draws the hound's skeleton as lines: Start finds 28 bones under the parent's HoundArmature/Root
 * and builds a line mesh with one vertex per bone. Each LateUpdate copies bone positions into the
 * vertices. The index table joins consecutive vertices in each chain: tail 0 to 3, left then right
 * front leg 4 to 8 and 9 to 13, left then right back leg 14 to 18 and 19 to 23, left ear 24 to 25,
 * right ear 26 to 27. Vertex slots in LateUpdate must follow this same order.
 */
using UnityEngine;

// assumes presence of HoundArmature
// also annoying due to bones not being localized within a single mesh
public class HoundLines : MonoBehaviour
{
	protected Transform tail1;
	protected Transform tail2;
	protected Transform tail3;
	protected Transform tail4;
	
	protected Transform frontLegL1;
	protected Transform frontLegL2;
	protected Transform frontLegL3;
	protected Transform frontLegL4;
	protected Transform frontLegL5;
	
	protected Transform frontLegR1;
	protected Transform frontLegR2;
	protected Transform frontLegR3;
	protected Transform frontLegR4;
	protected Transform frontLegR5;
	
	protected Transform backLegL1;
	protected Transform backLegL2;
	protected Transform backLegL3;
	protected Transform backLegL4;
	protected Transform backLegL5;
	
	protected Transform backLegR1;
	protected Transform backLegR2;
	protected Transform backLegR3;
	protected Transform backLegR4;
	protected Transform backLegR5;
	
	protected Transform earL;
	protected Transform earR;
	protected Transform earTipL;
	protected Transform earTipR;
	
	// line mesh filter
	protected MeshFilter meshFilter;
	
	// initialize line mesh data
	public void Start()
	{
		// bind transforms for walk lines
		Transform armature = transform.parent.Find("HoundArmature/Root");
		
		// Each path extends the previous one, so every chain is found down the same bone
		// hierarchy.
		tail1 = armature.Find("Hip/Tail1");
		tail2 = armature.Find("Hip/Tail1/Tail2");
		tail3 = armature.Find("Hip/Tail1/Tail2/Tail3");
		tail4 = armature.Find("Hip/Tail1/Tail2/Tail3/Tail4");
		
		frontLegL1 = armature.Find("Torso/FrontLeg1_L");
		frontLegL2 = armature.Find("Torso/FrontLeg1_L/FrontLeg2_L");
		frontLegL3 = armature.Find("Torso/FrontLeg1_L/FrontLeg2_L/FrontLeg3_L");
		frontLegL4 = armature.Find("Torso/FrontLeg1_L/FrontLeg2_L/FrontLeg3_L/FrontLeg4_L");
		frontLegL5 = armature.Find("Torso/FrontLeg1_L/FrontLeg2_L/FrontLeg3_L/FrontLeg4_L/FrontLeg5_L");
		
		frontLegR1 = armature.Find("Torso/FrontLeg1_R");
		frontLegR2 = armature.Find("Torso/FrontLeg1_R/FrontLeg2_R");
		frontLegR3 = armature.Find("Torso/FrontLeg1_R/FrontLeg2_R/FrontLeg3_R");
		frontLegR4 = armature.Find("Torso/FrontLeg1_R/FrontLeg2_R/FrontLeg3_R/FrontLeg4_R");
		frontLegR5 = armature.Find("Torso/FrontLeg1_R/FrontLeg2_R/FrontLeg3_R/FrontLeg4_R/FrontLeg5_R");
		
		backLegL1 = armature.Find("Hip/BackLeg1_L");
		backLegL2 = armature.Find("Hip/BackLeg1_L/BackLeg2_L");
		backLegL3 = armature.Find("Hip/BackLeg1_L/BackLeg2_L/BackLeg3_L");
		backLegL4 = armature.Find("Hip/BackLeg1_L/BackLeg2_L/BackLeg3_L/BackLeg4_L");
		backLegL5 = armature.Find("Hip/BackLeg1_L/BackLeg2_L/BackLeg3_L/BackLeg4_L/BackLeg5_L");
		
		backLegR1 = armature.Find("Hip/BackLeg1_R");
		backLegR2 = armature.Find("Hip/BackLeg1_R/BackLeg2_R");
		backLegR3 = armature.Find("Hip/BackLeg1_R/BackLeg2_R/BackLeg3_R");
		backLegR4 = armature.Find("Hip/BackLeg1_R/BackLeg2_R/BackLeg3_R/BackLeg4_R");
		backLegR5 = armature.Find("Hip/BackLeg1_R/BackLeg2_R/BackLeg3_R/BackLeg4_R/BackLeg5_R");
		
		earL = armature.Find("Torso/Neck/Ear_L");
		earR = armature.Find("Torso/Neck/Ear_R");
		earTipL = armature.Find("Torso/Neck/Ear_L/EarTip_L");
		earTipR = armature.Find("Torso/Neck/Ear_R/EarTip_R");
		
		// Only the filter is added here, so a MeshRenderer must already be present for the lines
		// to show.
		meshFilter = gameObject.AddComponent<MeshFilter>();
		
		// 21 segments as index pairs: 3 for the tail, 4 for each leg, 1 for each ear.
		int[] indices = new int[42]
		{
			0, 1, // tail
			1, 2, // "
			2, 3, // "
			
			4, 5, // front leg
			5, 6, // "
			6, 7, // "
			7, 8,  // "
			
			9, 10, // front leg
			10, 11, // "
			11, 12, // "
			12, 13,  // "
			
			14, 15, // back leg
			15, 16, // "
			16, 17, // "
			17, 18,  // "
			
			19, 20, // back leg
			20, 21, // "
			21, 22, // "
			22, 23,  // "
			
			24, 25, // ear (left)
			
			26, 27 // ear (right)
		};
		
		// Filled with zeros here; LateUpdate writes real positions each frame.
		Vector3[] vertices = new Vector3[28];
		
		Color[] colors = new Color[28];
		// Every vertex gets the same opaque dark grey.
		for (int i = 0; i < 28; ++i)
			colors[i] = new Color(0.25f, 0.25f, 0.25f, 1);
		
		// Zero normals, since lines need no lighting.
		Vector3[] normals = new Vector3[28];
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.normals = normals;
		// Lines topology draws each index pair as a separate segment, submesh 0.
		mesh.SetIndices(indices, MeshTopology.Lines, 0);
		
		meshFilter.mesh = mesh;
	}
	
	public void LateUpdate()
	{
		Mesh mesh = meshFilter.mesh;
		
		// Mesh.vertices returns a copy, so the array is edited and then assigned back; writing
		// elements alone would not change the mesh.
		Vector3[] vertices = mesh.vertices;
		// Bone world positions are converted into this object's local space, so the lines sit on
		// the bones wherever this object is placed.
		vertices[0] = transform.InverseTransformPoint(tail1.position);
		vertices[1] = transform.InverseTransformPoint(tail2.position);
		vertices[2] = transform.InverseTransformPoint(tail3.position);
		vertices[3] = transform.InverseTransformPoint(tail4.position);
		
		vertices[4] = transform.InverseTransformPoint(frontLegL1.position);
		vertices[5] = transform.InverseTransformPoint(frontLegL2.position);
		vertices[6] = transform.InverseTransformPoint(frontLegL3.position);
		vertices[7] = transform.InverseTransformPoint(frontLegL4.position);
		vertices[8] = transform.InverseTransformPoint(frontLegL5.position);
		
		vertices[9] = transform.InverseTransformPoint(frontLegR1.position);
		vertices[10] = transform.InverseTransformPoint(frontLegR2.position);
		vertices[11] = transform.InverseTransformPoint(frontLegR3.position);
		vertices[12] = transform.InverseTransformPoint(frontLegR4.position);
		vertices[13] = transform.InverseTransformPoint(frontLegR5.position);
		
		vertices[14] = transform.InverseTransformPoint(backLegL1.position);
		vertices[15] = transform.InverseTransformPoint(backLegL2.position);
		vertices[16] = transform.InverseTransformPoint(backLegL3.position);
		vertices[17] = transform.InverseTransformPoint(backLegL4.position);
		vertices[18] = transform.InverseTransformPoint(backLegL5.position);
		
		vertices[19] = transform.InverseTransformPoint(backLegR1.position);
		vertices[20] = transform.InverseTransformPoint(backLegR2.position);
		vertices[21] = transform.InverseTransformPoint(backLegR3.position);
		vertices[22] = transform.InverseTransformPoint(backLegR4.position);
		vertices[23] = transform.InverseTransformPoint(backLegR5.position);
		
		// Ear vertices come in base-then-tip pairs to match the final two index pairs.
		vertices[24] = transform.InverseTransformPoint(earL.position);
		vertices[25] = transform.InverseTransformPoint(earTipL.position);
		
		vertices[26] = transform.InverseTransformPoint(earR.position);
		vertices[27] = transform.InverseTransformPoint(earTipR.position);
		
		mesh.vertices = vertices;
	}
}
