// Stand-in for UnityEngine.Vector3 (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 0.00001f;
		public const float kEpsilonNormalSqrt = 1e-15f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized
		{
			get
			{
				Vector3 v = this;
				v.Normalize();
				return v;
			}
		}

		public void Normalize()
		{
			float fMag = magnitude;
			if (fMag > kEpsilon)
			{
				this = this / fMag;
			}
			else
			{
				this = zero;
			}
		}

		public static float Magnitude(Vector3 v)
		{
			return v.magnitude;
		}

		public static float SqrMagnitude(Vector3 v)
		{
			return v.sqrMagnitude;
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		// Angle in degrees between two directions, 0..180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float fDenominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (fDenominator < kEpsilonNormalSqrt)
			{
				return 0f;
			}
			float fDot = Mathf.Clamp(Dot(from, to) / fDenominator, -1f, 1f);
			return (float)Math.Acos(fDot) * Mathf.Rad2Deg;
		}

		public static Vector3 ClampMagnitude(Vector3 v, float maxLength)
		{
			if (v.sqrMagnitude > maxLength * maxLength)
			{
				return v.normalized * maxLength;
			}
			return v;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Spherical interpolation: direction rotates, length is lerped.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float fLenA = a.magnitude;
			float fLenB = b.magnitude;
			if (fLenA < kEpsilon || fLenB < kEpsilon)
			{
				return Lerp(a, b, t);
			}
			Vector3 vA = a / fLenA;
			Vector3 vB = b / fLenB;
			float fDot = Mathf.Clamp(Dot(vA, vB), -1f, 1f);
			Vector3 vOrtho = vB - vA * fDot;
			if (vOrtho.sqrMagnitude < kEpsilon * kEpsilon)
			{
				if (fDot > 0f)
				{
					return Lerp(a, b, t);
				}
				// opposite directions: turn about any axis perpendicular to a
				vOrtho = Cross(vA, Math.Abs(vA.x) < 0.9f ? right : up);
			}
			vOrtho.Normalize();
			float fTheta = (float)Math.Acos(fDot) * t;
			Vector3 vDir = vA * (float)Math.Cos(fTheta) + vOrtho * (float)Math.Sin(fTheta);
			return vDir * (fLenA + (fLenB - fLenA) * t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 vDelta = target - current;
			float fDist = vDelta.magnitude;
			if (fDist <= maxDistanceDelta || fDist == 0f)
			{
				return target;
			}
			return current + vDelta / fDist * maxDistanceDelta;
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		// Critically damped spring, as Unity's (Game Programming Gems 4, 1.10).
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Math.Max(0.0001f, smoothTime);
			float fOmega = 2f / smoothTime;
			float fX = fOmega * deltaTime;
			float fExp = 1f / (1f + fX + 0.48f * fX * fX + 0.235f * fX * fX * fX);
			Vector3 vOriginalTarget = target;
			Vector3 vChange = ClampMagnitude(current - target, maxSpeed * smoothTime);
			target = current - vChange;
			Vector3 vTemp = (currentVelocity + fOmega * vChange) * deltaTime;
			currentVelocity = (currentVelocity - fOmega * vTemp) * fExp;
			Vector3 vOut = target + (vChange + vTemp) * fExp;
			// do not overshoot
			if (Dot(vOriginalTarget - current, vOut - vOriginalTarget) > 0f)
			{
				vOut = vOriginalTarget;
				currentVelocity = deltaTime > 0f ? (vOut - vOriginalTarget) / deltaTime : zero;
			}
			return vOut;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		// Unity's == is approximate: equal when closer than 1e-5.
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public bool Equals(Vector3 other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		}

		public override bool Equals(object other)
		{
			return other is Vector3 && Equals((Vector3)other);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
