// Stand-in for UnityEngine.Gizmos (Unity 4 API): the editor's debug drawing, which here draws nothing.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
