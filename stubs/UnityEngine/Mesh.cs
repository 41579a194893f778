// Stand-in for UnityEngine.Mesh (Unity 4 API): keeps the geometry set on it; nothing is drawn. As in Unity,
// the arrays go in and out as copies, and setting the triangles or indices recomputes the bounds from the
// vertices.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];
		Vector3[] meshNormals = new Vector3[0];
		Color[] meshColors = new Color[0];
		Vector2[] meshUv = new Vector2[0];
		BoneWeight[] meshBoneWeights = new BoneWeight[0];
		Matrix4x4[] meshBindposes = new Matrix4x4[0];
		int[] indices = new int[0];
		MeshTopology topology = MeshTopology.Triangles;
		internal MeshFilter owner;

		public Bounds bounds { get; set; }

		public Vector3[] vertices
		{
			get { return Copy(meshVertices); }
			set { meshVertices = Copy(value); }
		}

		public Vector3[] normals
		{
			get { return Copy(meshNormals); }
			set { meshNormals = Copy(value); }
		}

		public Color[] colors
		{
			get { return Copy(meshColors); }
			set { meshColors = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(meshUv); }
			set { meshUv = Copy(value); }
		}

		public BoneWeight[] boneWeights
		{
			get { return Copy(meshBoneWeights); }
			set { meshBoneWeights = Copy(value); }
		}

		public Matrix4x4[] bindposes
		{
			get { return Copy(meshBindposes); }
			set { meshBindposes = Copy(value); }
		}

		public int vertexCount { get { return meshVertices.Length; } }

		// Empty when the indices are of another topology.
		public int[] triangles
		{
			get { return topology == MeshTopology.Triangles ? Copy(indices) : new int[0]; }
			set { SetIndices(value, MeshTopology.Triangles, 0); }
		}

		// One submesh: the game only uses submesh 0.
		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			this.indices = Copy(indices);
			this.topology = topology;
			if (meshVertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(meshVertices[0], Vector3.zero);
			foreach (Vector3 v in meshVertices) b.Encapsulate(v);
			bounds = b;
		}

		internal Mesh Duplicate()
		{
			Mesh copy = new Mesh { name = name + " Instance" };
			copy.CopyFrom(this);
			return copy;
		}

		internal void CopyFrom(Mesh source)
		{
			meshVertices = Copy(source.meshVertices);
			meshNormals = Copy(source.meshNormals);
			meshColors = Copy(source.meshColors);
			meshUv = Copy(source.meshUv);
			meshBoneWeights = Copy(source.meshBoneWeights);
			meshBindposes = Copy(source.meshBindposes);
			indices = Copy(source.indices);
			topology = source.topology;
			bounds = source.bounds;
		}

		static T[] Copy<T>(T[] array) { return array == null ? new T[0] : (T[])array.Clone(); }
	}
}
