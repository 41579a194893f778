// Stand-in for UnityEngine.Font (Unity 4 API): art, here a blank placeholder.
namespace UnityEngine
{
	public class Font : Object { }
}
