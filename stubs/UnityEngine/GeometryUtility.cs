// Stand-in for UnityEngine.GeometryUtility (Unity 4 API): frustum planes from a matrix and the box-against-planes test.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far, normals pointing into the frustum, from the rows of
		// worldToProjectionMatrix (projection * worldToCamera).
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Matrix4x4 m = worldToProjectionMatrix;
			Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
			return new Plane[] {
				MakePlane(r3 + r0),
				MakePlane(r3 - r0),
				MakePlane(r3 + r1),
				MakePlane(r3 - r1),
				MakePlane(r3 + r2),
				MakePlane(r3 - r2)
			};
		}

		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		}

		// False when the box lies wholly on the negative side of any plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes) {
				Vector3 n = p.normal;
				float radius = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (p.GetDistanceToPoint(c) + radius < 0f) return false;
			}
			return true;
		}

		// (a, b, c, d) with a x + b y + c z + d >= 0 inside, scaled so the normal is unit length.
		static Plane MakePlane(Vector4 v)
		{
			Vector3 n = new Vector3(v.x, v.y, v.z);
			float length = n.magnitude;
			if (length == 0f) return new Plane(Vector3.zero, 0f);
			return new Plane(n / length, v.w / length);
		}
	}
}
