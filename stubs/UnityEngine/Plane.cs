// Stand-in for UnityEngine.Plane (Unity 4 API): the points p with Dot(normal, p) + distance == 0, normal unit length.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 unitNormal;
		float offset;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			unitNormal = inNormal.normalized;
			offset = -Vector3.Dot(unitNormal, inPoint);
		}

		public Plane(Vector3 inNormal, float d)
		{
			unitNormal = inNormal.normalized;
			offset = d;
		}

		// Through three points; the normal follows the winding a, b, c.
		public Plane(Vector3 a, Vector3 b, Vector3 c)
		{
			unitNormal = Vector3.Cross(b - a, c - a).normalized;
			offset = -Vector3.Dot(unitNormal, a);
		}

		public Vector3 normal {
			get { return unitNormal; }
			set { unitNormal = value; }
		}

		public float distance {
			get { return offset; }
			set { offset = value; }
		}

		// Signed: positive on the side the normal points to.
		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(unitNormal, point) + offset; }

		public bool GetSide(Vector3 point) { return Vector3.Dot(unitNormal, point) + offset > 0f; }

		// True when the ray meets the plane ahead of its origin; enter is the distance along the ray,
		// 0 for a parallel ray and negative when the plane is behind.
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, unitNormal);
			float ndot = -Vector3.Dot(ray.origin, unitNormal) - offset;
			if (Mathf.Approximately(vdot, 0f)) {
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
