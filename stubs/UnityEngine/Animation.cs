// Stand-in for UnityEngine.Animation (Unity 4 API): animation clips.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		internal static void Step() { }
	}
}
