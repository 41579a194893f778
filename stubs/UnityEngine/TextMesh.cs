// Stand-in for UnityEngine.TextMesh (Unity 4 API): 3D text, drawn by its object's renderer. It keeps its
// text; the host reads it to show what is on screen.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}
}
