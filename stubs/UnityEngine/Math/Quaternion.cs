// Stand-in for UnityEngine (the Unity engine): Quaternion with Unity's conventions (left-handed, Euler order Z then X then Y), computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis.sqrMagnitude == 0f) return identity;
			var h = angle * Mathf.Deg2Rad * 0.5f; var s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2f * (y * z - w * x);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.99999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				}
				else
				{
					ex = (float)(Math.PI * 0.5 * -Math.Sign(m12));
					ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					ez = 0f;
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}
		static float Wrap(float deg) { deg %= 360f; if (deg < 0f) deg += 360f; return deg + 0f; }

		public Quaternion normalized => Normalize(this);
		public static Quaternion Normalize(Quaternion q)
		{
			var m = (float)Math.Sqrt(Dot(q, q));
			return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			var f = forward.normalized;
			if (f.sqrMagnitude == 0f) return identity;
			var r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			var u = Vector3.Cross(f, r);
			// matrix columns are r, u, f
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f) { var s = (float)Math.Sqrt(trace + 1f) * 2f; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
			else if (m00 > m11 && m00 > m22) { var s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
			else if (m11 > m22) { var s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
			else { var s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
			return q.normalized;
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			from = from.normalized; to = to.normalized;
			var d = Vector3.Dot(from, to);
			if (d < -0.999999f)
			{
				var axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, from);
				return AngleAxis(180f, axis);
			}
			var c = Vector3.Cross(from, to);
			return new Quaternion(c.x, c.y, c.z, 1f + d).normalized;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}

		/// <summary>
		/// Only exact component equality is given here, and there is no == operator, unlike Unity,
		/// whose == treats rotations with a dot product near 1 as equal.
		/// </summary>
		public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
		public override bool Equals(object other) => other is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}
}
