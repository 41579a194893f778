// Stand-in for UnityEngine.Renderer (Unity 4 API): renderers draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}
}
