// Stand-in for UnityEngine.AnimationEvent (Unity 4 API): what a clip's event passes to its method. The
// stand-in fires no clip events; tests send them as the clip would.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public string stringParameter = "";
	}
}
