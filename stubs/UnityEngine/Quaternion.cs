// Stand-in for UnityEngine.Quaternion (Unity 4 API): a rotation; Euler angles in degrees applied Z, then X, then Y.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees, each in 0..360; setting rebuilds the rotation with Euler.
		public Vector3 eulerAngles {
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qY * qX * qZ written out.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		// Z points along forward and Y as close to upwards as it can; a zero forward gives identity,
		// and an upwards parallel to forward gives the shortest turn from Vector3.forward.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.magnitude < Vector3.kEpsilon) return FromTo(Vector3.forward, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}

		// The shortest turn that takes one direction onto the other.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			return FromTo(fromDirection.normalized, toDirection.normalized);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n <= 0f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		// Angle in degrees between two rotations, 0..180; from the relative rotation, which stays
		// accurate for nearly equal rotations.
		public static float Angle(Quaternion a, Quaternion b)
		{
			Quaternion r = Inverse(a) * b;
			double v = Math.Sqrt((double)r.x * r.x + (double)r.y * r.y + (double)r.z * r.z);
			return (float)(2.0 * Math.Atan2(v, Math.Abs((double)r.w)) * 180.0 / Math.PI);
		}

		// t is clamped to 0..1; both take the shorter way round.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalized(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f) return to;
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), with u the vector part.
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		// Equal when they are (nearly) the same rotation.
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion)) return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double cos = Dot(a, b);
			if (cos < 0.0) {
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			double wa, wb;
			if (cos > 0.9999) {
				wa = 1.0 - t;
				wb = t;
			} else {
				double angle = Math.Acos(cos);
				double sin = Math.Sin(angle);
				wa = Math.Sin((1.0 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			return Normalized(new Quaternion(
				(float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
				(float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w)));
		}

		static Quaternion Normalized(Quaternion q)
		{
			double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
			if (n < 1E-12) return identity;
			return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
		}

		// Shortest rotation taking unit vector from onto unit vector to.
		static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			float d = Vector3.Dot(from, to);
			if (d < -0.999999f) {
				Vector3 axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, from);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(from, to);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		// From the rotation matrix with rows (m00 m01 m02), (m10 m11 m12), (m20 m21 m22).
		static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
		{
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0) {
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			} else if (m00 > m11 && m00 > m22) {
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			} else if (m11 > m22) {
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			} else {
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		// Inverse of Euler: the rotation matrix is Ry * Rx * Rz, so m12 = -sin(x).
		static Vector3 ToEuler(Quaternion q)
		{
			double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
			if (n < 1E-12) return Vector3.zero;
			double x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n;
			double m00 = 1.0 - 2.0 * (y * y + z * z);
			double m02 = 2.0 * (x * z + y * w);
			double m10 = 2.0 * (x * y + z * w);
			double m11 = 1.0 - 2.0 * (x * x + z * z);
			double m12 = 2.0 * (y * z - x * w);
			double m20 = 2.0 * (x * z - y * w);
			double m22 = 1.0 - 2.0 * (x * x + y * y);
			double ex, ey, ez;
			if (m12 < -0.999999 || m12 > 0.999999) {
				// Looking straight up or down: Z and Y turn about the same axis, so Z is taken as 0.
				ex = m12 < 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
				ey = Math.Atan2(-m20, m00);
				ez = 0.0;
			} else {
				ex = Math.Asin(-m12);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
		}

		static float WrapDegrees(double radians)
		{
			double d = radians * 180.0 / Math.PI % 360.0;
			if (d < 0.0) d += 360.0;
			d += 0.0; // no negative zero
			float f = (float)d;
			return f >= 360f ? 0f : f;
		}
	}
}
