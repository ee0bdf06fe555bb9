// Not a Unity class: the world-space shapes of the collider stand-ins (sphere, oriented box, capsule) with the
// overlap and ray tests that the trigger step and the raycasts use, since Unity's physics engine can't be had here.
using System;

namespace UnityEngine
{
	internal struct PhysicsShape
	{
		internal enum EKind
		{
			Sphere,
			Box,
			Capsule
		}

		const int kBoxCapsuleIterations = 48;

		EKind m_eKind;
		Vector3 m_vCenter;
		Quaternion m_qRotation;
		Vector3 m_vHalf;
		Vector3 m_vP0;
		Vector3 m_vP1;
		float m_fRadius;

		internal static PhysicsShape Sphere(Vector3 center, float radius)
		{
			PhysicsShape s = new PhysicsShape();
			s.m_eKind = EKind.Sphere;
			s.m_vCenter = center;
			s.m_fRadius = radius;
			s.m_qRotation = Quaternion.identity;
			return s;
		}

		internal static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents)
		{
			PhysicsShape s = new PhysicsShape();
			s.m_eKind = EKind.Box;
			s.m_vCenter = center;
			s.m_qRotation = rotation;
			s.m_vHalf = halfExtents;
			return s;
		}

		// A segment p0-p1 swept by a sphere of the radius.
		internal static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float radius)
		{
			PhysicsShape s = new PhysicsShape();
			s.m_eKind = EKind.Capsule;
			s.m_vP0 = p0;
			s.m_vP1 = p1;
			s.m_vCenter = (p0 + p1) * 0.5f;
			s.m_fRadius = radius;
			s.m_qRotation = Quaternion.identity;
			return s;
		}

		internal EKind kind
		{
			get { return m_eKind; }
		}

		// The world AABB.
		internal Bounds GetBounds()
		{
			if (m_eKind == EKind.Sphere)
			{
				return new Bounds(m_vCenter, Vector3.one * (2f * m_fRadius));
			}
			if (m_eKind == EKind.Capsule)
			{
				Bounds b = new Bounds(m_vP0, Vector3.zero);
				b.Encapsulate(m_vP1);
				b.extents += Vector3.one * m_fRadius;
				return b;
			}
			Vector3 vX = m_qRotation * Vector3.right;
			Vector3 vY = m_qRotation * Vector3.up;
			Vector3 vZ = m_qRotation * Vector3.forward;
			Vector3 vExtents = new Vector3(
				Mathf.Abs(vX.x) * m_vHalf.x + Mathf.Abs(vY.x) * m_vHalf.y + Mathf.Abs(vZ.x) * m_vHalf.z,
				Mathf.Abs(vX.y) * m_vHalf.x + Mathf.Abs(vY.y) * m_vHalf.y + Mathf.Abs(vZ.y) * m_vHalf.z,
				Mathf.Abs(vX.z) * m_vHalf.x + Mathf.Abs(vY.z) * m_vHalf.y + Mathf.Abs(vZ.z) * m_vHalf.z);
			return new Bounds(m_vCenter, vExtents * 2f);
		}

		// ---- overlap ----

		// True when the two shapes touch or intersect.
		internal static bool Overlap(PhysicsShape a, PhysicsShape b)
		{
			if (a.m_eKind > b.m_eKind)
			{
				PhysicsShape t = a;
				a = b;
				b = t;
			}
			float fRadii = a.m_fRadius + b.m_fRadius;
			switch (a.m_eKind)
			{
				case EKind.Sphere:
					if (b.m_eKind == EKind.Sphere)
					{
						return (a.m_vCenter - b.m_vCenter).sqrMagnitude <= fRadii * fRadii;
					}
					if (b.m_eKind == EKind.Box)
					{
						return b.SqrDistanceToBox(a.m_vCenter) <= a.m_fRadius * a.m_fRadius;
					}
					return (a.m_vCenter - ClosestOnSegment(a.m_vCenter, b.m_vP0, b.m_vP1)).sqrMagnitude <= fRadii * fRadii;
				case EKind.Box:
					if (b.m_eKind == EKind.Box)
					{
						return BoxBox(a, b);
					}
					return a.SqrDistanceSegmentToBox(b.m_vP0, b.m_vP1) <= b.m_fRadius * b.m_fRadius;
				default:
					return SqrDistanceSegments(a.m_vP0, a.m_vP1, b.m_vP0, b.m_vP1) <= fRadii * fRadii;
			}
		}

		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 vAB = b - a;
			float fLen2 = vAB.sqrMagnitude;
			if (fLen2 <= 1e-12f)
			{
				return a;
			}
			float t = Mathf.Clamp01(Vector3.Dot(p - a, vAB) / fLen2);
			return a + vAB * t;
		}

		// Squared distance between segments p1-q1 and p2-q2 (Ericson, Real-Time Collision Detection 5.1.9).
		static float SqrDistanceSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1;
			Vector3 d2 = q2 - p2;
			Vector3 r = p1 - p2;
			float a = d1.sqrMagnitude;
			float e = d2.sqrMagnitude;
			float f = Vector3.Dot(d2, r);
			float s;
			float t;
			const float kEps = 1e-12f;
			if (a <= kEps && e <= kEps)
			{
				return r.sqrMagnitude;
			}
			if (a <= kEps)
			{
				s = 0f;
				t = Mathf.Clamp01(f / e);
			}
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= kEps)
				{
					t = 0f;
					s = Mathf.Clamp01(-c / a);
				}
				else
				{
					float b = Vector3.Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f)
					{
						t = 0f;
						s = Mathf.Clamp01(-c / a);
					}
					else if (t > 1f)
					{
						t = 1f;
						s = Mathf.Clamp01((b - c) / a);
					}
				}
			}
			return ((p1 + d1 * s) - (p2 + d2 * t)).sqrMagnitude;
		}

		Vector3 ToBoxLocal(Vector3 p)
		{
			return Quaternion.Inverse(m_qRotation) * (p - m_vCenter);
		}

		float SqrDistanceToBox(Vector3 p)
		{
			Vector3 v = ToBoxLocal(p);
			float fSq = 0f;
			fSq += SqrExcess(v.x, m_vHalf.x);
			fSq += SqrExcess(v.y, m_vHalf.y);
			fSq += SqrExcess(v.z, m_vHalf.z);
			return fSq;
		}

		static float SqrExcess(float v, float half)
		{
			float fOut = Mathf.Abs(v) - half;
			return fOut > 0f ? fOut * fOut : 0f;
		}

		// The distance from a point of the segment to the box is convex along the segment: a ternary search finds its minimum.
		float SqrDistanceSegmentToBox(Vector3 p0, Vector3 p1)
		{
			float fLo = 0f;
			float fHi = 1f;
			for (int i = 0; i < kBoxCapsuleIterations; i++)
			{
				float fA = fLo + (fHi - fLo) / 3f;
				float fB = fHi - (fHi - fLo) / 3f;
				if (SqrDistanceToBox(Vector3.Lerp(p0, p1, fA)) <= SqrDistanceToBox(Vector3.Lerp(p0, p1, fB)))
				{
					fHi = fB;
				}
				else
				{
					fLo = fA;
				}
			}
			return SqrDistanceToBox(Vector3.Lerp(p0, p1, (fLo + fHi) * 0.5f));
		}

		// Separating-axis test of two oriented boxes (Ericson 4.4.1).
		static bool BoxBox(PhysicsShape a, PhysicsShape b)
		{
			Vector3[] vA = { a.m_qRotation * Vector3.right, a.m_qRotation * Vector3.up, a.m_qRotation * Vector3.forward };
			Vector3[] vB = { b.m_qRotation * Vector3.right, b.m_qRotation * Vector3.up, b.m_qRotation * Vector3.forward };
			float[] fA = { a.m_vHalf.x, a.m_vHalf.y, a.m_vHalf.z };
			float[] fB = { b.m_vHalf.x, b.m_vHalf.y, b.m_vHalf.z };
			float[,] R = new float[3, 3];
			float[,] AbsR = new float[3, 3];
			const float kEps = 1e-6f;
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					R[i, j] = Vector3.Dot(vA[i], vB[j]);
					AbsR[i, j] = Mathf.Abs(R[i, j]) + kEps;
				}
			}
			Vector3 vT = b.m_vCenter - a.m_vCenter;
			float[] t = { Vector3.Dot(vT, vA[0]), Vector3.Dot(vT, vA[1]), Vector3.Dot(vT, vA[2]) };
			float ra;
			float rb;
			for (int i = 0; i < 3; i++)
			{
				ra = fA[i];
				rb = fB[0] * AbsR[i, 0] + fB[1] * AbsR[i, 1] + fB[2] * AbsR[i, 2];
				if (Mathf.Abs(t[i]) > ra + rb)
				{
					return false;
				}
			}
			for (int j = 0; j < 3; j++)
			{
				ra = fA[0] * AbsR[0, j] + fA[1] * AbsR[1, j] + fA[2] * AbsR[2, j];
				rb = fB[j];
				if (Mathf.Abs(t[0] * R[0, j] + t[1] * R[1, j] + t[2] * R[2, j]) > ra + rb)
				{
					return false;
				}
			}
			for (int i = 0; i < 3; i++)
			{
				int i1 = (i + 1) % 3;
				int i2 = (i + 2) % 3;
				for (int j = 0; j < 3; j++)
				{
					int j1 = (j + 1) % 3;
					int j2 = (j + 2) % 3;
					ra = fA[i1] * AbsR[i2, j] + fA[i2] * AbsR[i1, j];
					rb = fB[j1] * AbsR[i, j2] + fB[j2] * AbsR[i, j1];
					if (Mathf.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb)
					{
						return false;
					}
				}
			}
			return true;
		}

		// ---- raycast ----

		// The first hit along the ray (direction normalized); a ray that starts inside the shape hits nothing, as in Unity.
		internal bool Raycast(Ray ray, out float distance, out Vector3 normal)
		{
			switch (m_eKind)
			{
				case EKind.Sphere:
					return RaySphere(ray.origin, ray.direction, m_vCenter, m_fRadius, out distance, out normal);
				case EKind.Box:
					return RayBox(ray.origin, ray.direction, out distance, out normal);
				default:
					return RayCapsule(ray.origin, ray.direction, out distance, out normal);
			}
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 m = o - center;
			float b = Vector3.Dot(m, d);
			float c = m.sqrMagnitude - radius * radius;
			if (c <= 0f || b > 0f)
			{
				return false;
			}
			float disc = b * b - c;
			if (disc < 0f)
			{
				return false;
			}
			distance = -b - (float)Math.Sqrt(disc);
			normal = radius > 0f ? (o + d * distance - center) / radius : -d;
			return true;
		}

		bool RayBox(Vector3 o, Vector3 d, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Quaternion qInv = Quaternion.Inverse(m_qRotation);
			Vector3 lo = qInv * (o - m_vCenter);
			Vector3 ld = qInv * d;
			float fEnter = float.NegativeInfinity;
			float fExit = float.PositiveInfinity;
			int nAxis = -1;
			float[] fLo = { lo.x, lo.y, lo.z };
			float[] fLd = { ld.x, ld.y, ld.z };
			float[] fHalf = { m_vHalf.x, m_vHalf.y, m_vHalf.z };
			for (int i = 0; i < 3; i++)
			{
				float fO = fLo[i];
				float fD = fLd[i];
				float fH = fHalf[i];
				if (Mathf.Abs(fD) < 1e-9f)
				{
					if (fO < -fH || fO > fH)
					{
						return false;
					}
					continue;
				}
				float t1 = (-fH - fO) / fD;
				float t2 = (fH - fO) / fD;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > fEnter)
				{
					fEnter = t1;
					nAxis = i;
				}
				fExit = Mathf.Min(fExit, t2);
				if (fEnter > fExit)
				{
					return false;
				}
			}
			if (nAxis < 0 || fEnter < 0f)
			{
				return false;
			}
			float fSign = fLd[nAxis] > 0f ? -1f : 1f;
			Vector3 vLocalNormal = nAxis == 0 ? new Vector3(fSign, 0f, 0f) : nAxis == 1 ? new Vector3(0f, fSign, 0f) : new Vector3(0f, 0f, fSign);
			distance = fEnter;
			normal = m_qRotation * vLocalNormal;
			return true;
		}

		bool RayCapsule(Vector3 o, Vector3 d, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			float r = m_fRadius;
			if ((o - ClosestOnSegment(o, m_vP0, m_vP1)).sqrMagnitude <= r * r)
			{
				return false;
			}
			float fBest = float.PositiveInfinity;
			float t;
			Vector3 n;
			if (RaySphere(o, d, m_vP0, r, out t, out n) && t < fBest)
			{
				fBest = t;
			}
			if (RaySphere(o, d, m_vP1, r, out t, out n) && t < fBest)
			{
				fBest = t;
			}
			Vector3 vAxis = m_vP1 - m_vP0;
			float fLen = vAxis.magnitude;
			if (fLen > 1e-6f)
			{
				Vector3 u = vAxis / fLen;
				Vector3 m = o - m_vP0;
				Vector3 dPerp = d - u * Vector3.Dot(d, u);
				Vector3 mPerp = m - u * Vector3.Dot(m, u);
				float a = dPerp.sqrMagnitude;
				float b = Vector3.Dot(mPerp, dPerp);
				float c = mPerp.sqrMagnitude - r * r;
				float disc = b * b - a * c;
				if (a > 1e-12f && disc >= 0f)
				{
					t = (-b - (float)Math.Sqrt(disc)) / a;
					float s = Vector3.Dot(m + d * t, u);
					if (t >= 0f && s >= 0f && s <= fLen && t < fBest)
					{
						fBest = t;
					}
				}
			}
			if (float.IsPositiveInfinity(fBest))
			{
				return false;
			}
			distance = fBest;
			Vector3 vPoint = o + d * fBest;
			normal = (vPoint - ClosestOnSegment(vPoint, m_vP0, m_vP1)).normalized;
			return true;
		}
	}
}
