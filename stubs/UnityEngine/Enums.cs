// Stand-ins for small UnityEngine enums (Unity 4 API) that the game's code names.
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextAlignment { Left, Center, Right }
}
