// Stand-in for UnityEngine.LayerMask (Unity 4 API): the layer names of the project's settings.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water" };

		// -1 for a name that the project does not define, as in Unity.
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}
	}
}
