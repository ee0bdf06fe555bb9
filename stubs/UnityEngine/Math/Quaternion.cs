// Stand-in for UnityEngine.Quaternion (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
// Left-handed as Unity; Euler(x, y, z) turns about z first, then x, then y (rotation = Y * X * Z).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		const float kEpsilon = 0.000001f;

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

		// Degrees, each in 0..360 as Unity reports them.
		public Vector3 eulerAngles
		{
			get { return ToEuler(this); }
			set { this = Euler(value); }
		}

		public void SetLookRotation(Vector3 view)
		{
			this = LookRotation(view, Vector3.up);
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AxisRotation(Vector3.up, y) * AxisRotation(Vector3.right, x) * AxisRotation(Vector3.forward, z);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			if (axis.sqrMagnitude < Vector3.kEpsilonNormalSqrt)
			{
				return identity;
			}
			return AxisRotation(axis.normalized, angle);
		}

		// Rotation whose forward (z) is `forward` and whose up (y) leans towards `upwards`.
		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.sqrMagnitude < Vector3.kEpsilonNormalSqrt)
			{
				// Unity logs "Look rotation viewing vector is zero" and gives identity
				return identity;
			}
			Vector3 vZ = forward.normalized;
			Vector3 vX = Vector3.Cross(upwards, vZ);
			if (vX.sqrMagnitude < Vector3.kEpsilonNormalSqrt)
			{
				// up is parallel to forward: the shortest turn from +z onto forward
				return FromTo(Vector3.forward, vZ);
			}
			vX.Normalize();
			Vector3 vY = Vector3.Cross(vZ, vX);
			return FromBasis(vX, vY, vZ);
		}

		static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		// Angle in degrees between two rotations.
		public static float Angle(Quaternion a, Quaternion b)
		{
			float fDot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return fDot > 1f - kEpsilon ? 0f : (float)Math.Acos(fDot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float fSqr = Dot(q, q);
			if (fSqr < Vector3.kEpsilonNormalSqrt)
			{
				return identity;
			}
			return new Quaternion(-q.x / fSqr, -q.y / fSqr, -q.z / fSqr, q.w / fSqr);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float fDot = Dot(a, b);
			// take the shorter way round
			if (fDot < 0f)
			{
				fDot = -fDot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float fA;
			float fB;
			if (fDot > 0.9995f)
			{
				fA = 1f - t;
				fB = t;
			}
			else
			{
				double dTheta = Math.Acos(fDot);
				double dSin = Math.Sin(dTheta);
				fA = (float)(Math.Sin((1.0 - t) * dTheta) / dSin);
				fB = (float)(Math.Sin(t * dTheta) / dSin);
			}
			return Normalized(new Quaternion(a.x * fA + b.x * fB, a.y * fA + b.y * fB, a.z * fA + b.z * fB, a.w * fA + b.w * fB));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return LerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		// Normalized linear blend, the shorter way round.
		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float fA = 1f - t;
			return Normalized(new Quaternion(a.x * fA + b.x * t, a.y * fA + b.y * t, a.z * fA + b.z * t, a.w * fA + b.w * t));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float fAngle = Angle(from, to);
			if (fAngle == 0f)
			{
				return to;
			}
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / fAngle));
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
			return Matrix4x4.Rotate(q).MultiplyPoint3x4(v);
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && Equals((Quaternion)other);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		// Helpers

		static Quaternion AxisRotation(Vector3 unitAxis, float angleDeg)
		{
			double dHalf = angleDeg * (Math.PI / 180.0) * 0.5;
			float fSin = (float)Math.Sin(dHalf);
			return new Quaternion(unitAxis.x * fSin, unitAxis.y * fSin, unitAxis.z * fSin, (float)Math.Cos(dHalf));
		}

		static Quaternion Normalized(Quaternion q)
		{
			float fMag = (float)Math.Sqrt(Dot(q, q));
			if (fMag < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(q.x / fMag, q.y / fMag, q.z / fMag, q.w / fMag);
		}

		// Shortest rotation turning unit vector a onto unit vector b.
		static Quaternion FromTo(Vector3 a, Vector3 b)
		{
			float fDot = Vector3.Dot(a, b);
			if (fDot < -0.999999f)
			{
				Vector3 vAxis = Vector3.Cross(Vector3.right, a);
				if (vAxis.sqrMagnitude < 0.000001f)
				{
					vAxis = Vector3.Cross(Vector3.up, a);
				}
				return AxisRotation(vAxis.normalized, 180f);
			}
			Vector3 vCross = Vector3.Cross(a, b);
			return Normalized(new Quaternion(vCross.x, vCross.y, vCross.z, 1f + fDot));
		}

		// Rotation from an orthonormal basis (the columns of the rotation matrix).
		internal static Quaternion FromBasis(Vector3 vX, Vector3 vY, Vector3 vZ)
		{
			float m00 = vX.x, m01 = vY.x, m02 = vZ.x;
			float m10 = vX.y, m11 = vY.y, m12 = vZ.y;
			float m20 = vX.z, m21 = vY.z, m22 = vZ.z;
			float fTrace = m00 + m11 + m22;
			Quaternion q;
			if (fTrace > 0f)
			{
				float s = (float)Math.Sqrt(fTrace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalized(q);
		}

		// Euler angles of R = Ry * Rx * Rz, read from the rotation matrix.
		static Vector3 ToEuler(Quaternion q)
		{
			q = Normalized(q);
			// row 1 of R is (cos x sin z, cos x cos z, -sin x)
			float m10 = 2f * (q.x * q.y + q.w * q.z);
			float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
			float m12 = 2f * (q.y * q.z - q.w * q.x);
			float fCosX = (float)Math.Sqrt(m10 * m10 + m11 * m11);
			float fX = (float)Math.Atan2(-m12, fCosX);
			float fY;
			float fZ;
			if (fCosX > 0.0001f)
			{
				float m02 = 2f * (q.x * q.z + q.w * q.y);
				float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
				fY = (float)Math.Atan2(m02, m22);
				fZ = (float)Math.Atan2(m10, m11);
			}
			else
			{
				// gimbal lock (x = +-90): y and z turn about the same axis, put it all in y
				float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
				float m20 = 2f * (q.x * q.z - q.w * q.y);
				fY = (float)Math.Atan2(-m20, m00);
				fZ = 0f;
			}
			return new Vector3(Wrap360(fX * Mathf.Rad2Deg), Wrap360(fY * Mathf.Rad2Deg), Wrap360(fZ * Mathf.Rad2Deg));
		}

		static float Wrap360(float angle)
		{
			angle %= 360f;
			if (angle < 0f)
			{
				angle += 360f;
			}
			// -0.00001 % 360 + 360 rounds to 360
			return angle >= 360f ? 0f : angle;
		}
	}
}
