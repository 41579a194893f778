// Stand-in for UnityEngine.Time (Unity 4 API): game time as the host's frame loop advances it. Inside
// FixedUpdate, deltaTime is the fixed step, as in Unity.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)(Engine.inFixedStep ? Engine.fixedTime : Engine.time); } }
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : Engine.deltaTime; } }
		public static float fixedDeltaTime { get { return Engine.FixedStep; } }
		public static int frameCount { get { return Engine.frameCount; } }
		public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }

		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = value; }
		}
	}
}
