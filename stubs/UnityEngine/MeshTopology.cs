// Stand-in for UnityEngine.MeshTopology (Unity 4 API): how a mesh's indices are read, with Unity's values.
namespace UnityEngine
{
	public enum MeshTopology { Triangles = 0, Lines = 3, Points = 5 }
}
