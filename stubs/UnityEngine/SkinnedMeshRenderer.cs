// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity 4 API): a renderer of its own mesh. Nothing is
// skinned, so the mesh stays in its bind pose.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;

		internal override Mesh BoundsMesh { get { return sharedMesh; } }

		// The skinned mesh as it stands, here the bind pose: a copy of the shared mesh's geometry.
		public void BakeMesh(Mesh mesh)
		{
			if (sharedMesh != null) mesh.CopyFrom(sharedMesh);
		}
	}
}
