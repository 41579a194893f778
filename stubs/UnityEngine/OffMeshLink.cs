// Stand-in for UnityEngine.OffMeshLink (Unity 4 API): a manual link between two points, the positions of
// its two end transforms, usable both ways; an agent stops on it until the link is completed by script.
namespace UnityEngine
{
	public class OffMeshLink : Component
	{
		public Transform startTransform;
		public Transform endTransform;
	}
}
