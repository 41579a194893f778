// Stand-ins for UnityEngine.Texture and Texture2D (Unity 4 API): art, here a blank placeholder.
namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture { }
}
