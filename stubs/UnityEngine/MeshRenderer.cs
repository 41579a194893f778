// Stand-in for UnityEngine.MeshRenderer (Unity 4 API): draws its object's MeshFilter mesh (here nothing);
// its bounds are that mesh's.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		internal override Mesh BoundsMesh
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null ? filter.sharedMesh : null;
			}
		}
	}
}
