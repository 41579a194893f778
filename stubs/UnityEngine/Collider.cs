// Stand-in for UnityEngine.Collider (Unity 4 API): colliders.
namespace UnityEngine
{
	public class Collider : Component
	{

	}
}
