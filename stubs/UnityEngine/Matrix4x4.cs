// Stand-in for UnityEngine.Matrix4x4 (Unity 4 API): a 4x4 float matrix, m<row><col>, acting on column vectors; projections follow OpenGL (camera looks down -Z, depth -1..1).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		/// <summary>
		/// Unity's single-index this[int], counting column by column, is absent; only the
		/// row-and-column form exists here.
		/// </summary>
		public float this[int row, int column] {
			get {
				switch (row + column * 4) {
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set {
				switch (row + column * 4) {
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity {
			get {
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }

		public void SetColumn(int i, Vector4 v)
		{
			this[0, i] = v.x; this[1, i] = v.y; this[2, i] = v.z; this[3, i] = v.w;
		}

		// Gauss-Jordan elimination in double; a singular matrix gives zero.
		public Matrix4x4 inverse {
			get {
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
					a[r, 4 + r] = 1.0;
				}
				for (int col = 0; col < 4; col++) {
					int pivot = col;
					for (int r = col + 1; r < 4; r++)
						if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
					if (Math.Abs(a[pivot, col]) < 1E-30) return zero;
					if (pivot != col) {
						for (int c = 0; c < 8; c++) {
							double tmp = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = tmp;
						}
					}
					double p = a[col, col];
					for (int c = 0; c < 8; c++) a[col, c] /= p;
					for (int r = 0; r < 4; r++) {
						if (r == col || a[r, col] == 0.0) continue;
						double f = a[r, col];
						for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
					}
				}
				Matrix4x4 inv = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						inv[r, c] = (float)a[r, 4 + c];
				return inv;
			}
		}

		// Translation * rotation * scale.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 xAxis = q * new Vector3(s.x, 0f, 0f);
			Vector3 yAxis = q * new Vector3(0f, s.y, 0f);
			Vector3 zAxis = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.SetColumn(0, new Vector4(xAxis.x, xAxis.y, xAxis.z, 0f));
			m.SetColumn(1, new Vector4(yAxis.x, yAxis.y, yAxis.z, 0f));
			m.SetColumn(2, new Vector4(zAxis.x, zAxis.y, zAxis.z, 0f));
			m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1f));
			return m;
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x;
			m.m11 = v.y;
			m.m22 = v.z;
			m.m33 = 1f;
			return m;
		}

		// fov is the vertical field of view in degrees.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			double f = 1.0 / Math.Tan(fov * Math.PI / 360.0);
			double depth = zNear - zFar;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (float)(f / aspect);
			m.m11 = (float)f;
			m.m22 = (float)((zFar + zNear) / depth);
			m.m23 = (float)(2.0 * zFar * zNear / depth);
			m.m32 = -1f;
			return m;
		}

		// Affine transform: the bottom row is taken as (0, 0, 0, 1).
		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}

		// Rotation and scale only, no translation.
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}
	}
}
