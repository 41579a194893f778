// Stand-in for UnityEngine.Shader (Unity 4 API): shader globals.
namespace UnityEngine
{
	public static class Shader
	{
		internal static void Reset() { }
	}
}
