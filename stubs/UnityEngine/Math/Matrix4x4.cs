// Stand-in for Unity's UnityEngine.Matrix4x4: real 4x4 transform maths (fields mRowColumn, index = row + column * 4).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

		public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
		public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
		public void SetColumn(int i, Vector4 v) { this[0, i] = v.x; this[1, i] = v.y; this[2, i] = v.z; this[3, i] = v.w; }
		public void SetRow(int i, Vector4 v) { this[i, 0] = v.x; this[i, 1] = v.y; this[i, 2] = v.z; this[i, 3] = v.w; }

		public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
		public static Matrix4x4 Scale(Vector3 v) { return new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1f }; }
		public static Matrix4x4 Rotate(Quaternion q) { return TRS(Vector3.zero, q, Vector3.one); }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right * s.x, u = q * Vector3.up * s.y, f = q * Vector3.forward * s.z;
			return new Matrix4x4
			{
				m00 = r.x, m10 = r.y, m20 = r.z,
				m01 = u.x, m11 = u.y, m21 = u.z,
				m02 = f.x, m12 = f.y, m22 = f.z,
				m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f
			};
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}
		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		public Matrix4x4 transpose
		{
			get
			{
				var r = new Matrix4x4();
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = this[j, i];
				return r;
			}
		}

		public float determinant
		{
			get
			{
				float d = 0f;
				for (int c = 0; c < 4; c++) d += this[0, c] * Cofactor(0, c);
				return d;
			}
		}
		float Cofactor(int row, int col)
		{
			float[] s = new float[9];
			int k = 0;
			for (int i = 0; i < 4; i++)
			{
				if (i == row) continue;
				for (int j = 0; j < 4; j++) if (j != col) s[k++] = this[i, j];
			}
			float minor = s[0] * (s[4] * s[8] - s[5] * s[7]) - s[1] * (s[3] * s[8] - s[5] * s[6]) + s[2] * (s[3] * s[7] - s[4] * s[6]);
			return ((row + col) & 1) == 0 ? minor : -minor;
		}
		public Matrix4x4 inverse { get { return Inverse(this); } }
		public static Matrix4x4 Inverse(Matrix4x4 m)
		{
			float det = m.determinant;
			if (det == 0f) return zero;
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[j, i] = m.Cofactor(i, j) / det;
			return r;
		}

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++) if (this[i] != other[i]) return false;
			return true;
		}
		public override bool Equals(object other) { return other is Matrix4x4 m && Equals(m); }
		public override int GetHashCode() { return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1); }
		/// <summary>
		/// Unlike Unity, which compares the four columns with the Vector4 == operator and so counts
		/// matrices whose columns differ by less than Vector4.kEpsilon as equal, this stub's == is
		/// the exact element-by-element test in Equals, so tiny float differences make two matrices
		/// unequal here.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) { return a.Equals(b); }
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !a.Equals(b); }
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < 4; i++)
				sb.Append(GetRow(i).x.ToString("F5", System.Globalization.CultureInfo.InvariantCulture)).Append('\t')
					.Append(GetRow(i).y.ToString("F5", System.Globalization.CultureInfo.InvariantCulture)).Append('\t')
					.Append(GetRow(i).z.ToString("F5", System.Globalization.CultureInfo.InvariantCulture)).Append('\t')
					.Append(GetRow(i).w.ToString("F5", System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
			return sb.ToString();
		}
	}
}
