// Stand-in for UnityEngine.Vector3 (Unity 4 API): a 3D vector of floats (left-handed, Y up, Z forward), with the implicit conversions to and from Vector2.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Every operation builds a fresh value from x, y and z; the interpolation helpers clamp t to
	/// 0..1, and normalizing, equality and the zero-length checks use Unity's tolerances.
	/// </summary>
	public struct Vector3
	{
		public const float kEpsilon = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float this[int index] {
			get {
				switch (index) {
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set {
				switch (index) {
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); } }

		public Vector3 normalized {
			get {
				Vector3 v = this;
				v.Normalize();
				return v;
			}
		}

		// Vectors shorter than kEpsilon become zero.
		public void Normalize()
		{
			float m = magnitude;
			if (m > kEpsilon) this = this / m;
			else this = zero;
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		// Unsigned angle in degrees, 0..180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			double d = Math.Max(-1.0, Math.Min(1.0, Dot(from.normalized, to.normalized)));
			return (float)(Math.Acos(d) * (180.0 / Math.PI));
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			if (vector.sqrMagnitude > maxLength * maxLength) return vector.normalized * maxLength;
			return vector;
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqr = Dot(onNormal, onNormal);
			if (sqr < Mathf.Epsilon) return zero;
			return onNormal * (Dot(vector, onNormal) / sqr);
		}

		// t is clamped to 0..1.
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			float dist = toTarget.magnitude;
			if (dist <= maxDistanceDelta || dist == 0f) return target;
			return current + toTarget / dist * maxDistanceDelta;
		}

		// Spherical interpolation: the direction turns by t of the angle and the length goes linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float aMag = a.magnitude, bMag = b.magnitude;
			if (aMag < kEpsilon || bMag < kEpsilon) return Lerp(a, b, t);
			Vector3 aDir = a / aMag, bDir = b / bMag;
			double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, Dot(aDir, bDir))));
			return TurnDirection(aDir, bDir, angle * t) * (aMag + (bMag - aMag) * t);
		}

		// Turns current's direction toward target by at most maxRadiansDelta (away when negative, up
		// to the opposite direction) and moves its length toward target's by at most maxMagnitudeDelta.
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float curMag = current.magnitude, tgtMag = target.magnitude;
			if (curMag < kEpsilon || tgtMag < kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 curDir = current / curMag, tgtDir = target / tgtMag;
			double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, Dot(curDir, tgtDir))));
			float newMag = Mathf.MoveTowards(curMag, tgtMag, maxMagnitudeDelta);
			if (maxRadiansDelta >= angle) return tgtDir * newMag;
			double step = Math.Max(maxRadiansDelta, angle - Math.PI);
			return TurnDirection(curDir, tgtDir, step) * newMag;
		}

		// Turns the unit vector from toward the unit vector to by angle radians in their common plane;
		// when they are parallel any perpendicular plane serves.
		static Vector3 TurnDirection(Vector3 from, Vector3 to, double angle)
		{
			Vector3 perp = to - from * Dot(from, to);
			if (perp.sqrMagnitude < 1E-10f) {
				perp = Cross(from, up);
				if (perp.sqrMagnitude < 1E-10f) perp = Cross(from, right);
			}
			perp.Normalize();
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return from * c + perp * s;
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		// Mathf.SmoothDamp on each axis, with the change limited in length to maxSpeed * smoothTime.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Mathf.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 originalTo = target;
			change = ClampMagnitude(change, maxSpeed * smoothTime);
			target = current - change;
			Vector3 temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			Vector3 output = target + (change + temp) * exp;
			if (Dot(originalTo - current, output - originalTo) > 0f) {
				output = originalTo;
				currentVelocity = zero;
			}
			return output;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Equal when the difference is tiny, as in Unity.
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString()
		{
			return "(" + Format(x) + ", " + Format(y) + ", " + Format(z) + ")";
		}

		// One decimal; a value that rounds to zero prints without a sign.
		internal static string Format(float f)
		{
			string s = f.ToString("F1", CultureInfo.InvariantCulture);
			return s == "-0.0" ? "0.0" : s;
		}
	}
}
