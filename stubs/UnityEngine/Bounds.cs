// Stand-in for UnityEngine.Bounds (Unity 4 API): an axis-aligned box kept as center and extents (half the size).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 middle;
		Vector3 halfSize;

		public Bounds(Vector3 center, Vector3 size)
		{
			middle = center;
			halfSize = size * 0.5f;
		}

		public Vector3 center {
			get { return middle; }
			set { middle = value; }
		}

		public Vector3 extents {
			get { return halfSize; }
			set { halfSize = value; }
		}

		public Vector3 size {
			get { return halfSize * 2f; }
			set { halfSize = value * 0.5f; }
		}

		public Vector3 min {
			get { return middle - halfSize; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max {
			get { return middle + halfSize; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			halfSize = (max - min) * 0.5f;
			middle = min + halfSize;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		// Grows the size by amount on each axis (the extents by half of it).
		public void Expand(float amount)
		{
			amount *= 0.5f;
			halfSize += new Vector3(amount, amount, amount);
		}

		// The faces count as inside.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		// Touching boxes intersect.
		public bool Intersects(Bounds other)
		{
			Vector3 lo = min, hi = max, otherLo = other.min, otherHi = other.max;
			return lo.x <= otherHi.x && hi.x >= otherLo.x && lo.y <= otherHi.y && hi.y >= otherLo.y && lo.z <= otherHi.z && hi.z >= otherLo.z;
		}

		// Slab test. distance is along the ray to where it enters the box, 0 when the origin is inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1E-12f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				double t1 = (lo[i] - o[i]) / (double)d[i];
				double t2 = (hi[i] - o[i]) / (double)d[i];
				if (t1 > t2) {
					double tmp = t1; t1 = t2; t2 = tmp;
				}
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMax < 0.0) return false;
			distance = (float)Math.Max(tMin, 0.0);
			return true;
		}
	}
}
