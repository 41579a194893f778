// Stand-in for UnityEngine.BoneWeight (Unity 4 API): a vertex's skinning weights, kept by a mesh as plain data.
namespace UnityEngine
{
	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}
}
