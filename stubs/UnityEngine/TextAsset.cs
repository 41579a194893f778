// Stand-in for UnityEngine.TextAsset (Unity 4 API): the text of a file.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
