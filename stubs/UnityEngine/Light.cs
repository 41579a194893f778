// Stand-in for UnityEngine.Light (Unity 4 API): lights.
namespace UnityEngine
{
	public class Light : Behaviour
	{

	}
}
