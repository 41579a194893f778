// Stand-in for UnityEngine.Random (Unity 4 API): random numbers from one generator that setting seed restarts.
namespace UnityEngine
{
	public static class Random
	{
		const int Steps = 1 << 24;

		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Generator = new System.Random(s_Seed);

		public static int seed {
			get { return s_Seed; }
			set {
				s_Seed = value;
				s_Generator = new System.Random(value);
			}
		}

		// 0..1 with both ends included.
		public static float value {
			get { return s_Generator.Next(0, Steps + 1) / (float)Steps; }
		}

		// min..max with both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min up to max - 1; min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Generator.Next(min, max);
		}
	}
}
