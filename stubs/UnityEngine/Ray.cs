// Stand-in for UnityEngine.Ray (Unity 4 API): an origin and a direction that is always kept unit length.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 start;
		Vector3 heading;

		public Ray(Vector3 origin, Vector3 direction)
		{
			start = origin;
			heading = direction.normalized;
		}

		public Vector3 origin {
			get { return start; }
			set { start = value; }
		}

		public Vector3 direction {
			get { return heading; }
			set { heading = value.normalized; }
		}
	}
}
