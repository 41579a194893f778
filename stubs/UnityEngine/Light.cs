// Stand-in for UnityEngine.Light (Unity 4 API): a light's plain values; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
	}
}
