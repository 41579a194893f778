// Stand-in for UnityEngine.TextMesh (Unity 4 API): 3D text.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}
}
