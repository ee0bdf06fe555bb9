// Not a Unity class: the world-space shapes of the collider stand-ins (sphere, oriented box) with the
// overlap and ray tests that the trigger step and the raycasts use, since Unity's physics engine can't be had here.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds one world-space collider shape, either a sphere or an oriented box made by the Sphere
	/// and Box factories, and answers three questions about it: its axis-aligned bounds, whether it
	/// overlaps another shape, and how far along a ray it is first entered. Overlap orders the pair
	/// by kind so that sphere–sphere, sphere–box and box–box each need one test. A ray that starts
	/// inside or on the shape, or whose hit would lie behind its origin, reports no hit.
	/// </summary>
	internal struct PhysicsShape
	{
		internal enum EKind
		{
			Sphere,
			Box
		}

		EKind m_eKind;
		Vector3 m_vCenter;
		Quaternion m_qRotation;
		Vector3 m_vHalf;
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

		// The world AABB.
		internal Bounds GetBounds()
		{
			if (m_eKind == EKind.Sphere)
			{
				return new Bounds(m_vCenter, Vector3.one * (2f * m_fRadius));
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
			if (a.m_eKind == EKind.Box)
			{
				return BoxBox(a, b);
			}
			if (b.m_eKind == EKind.Box)
			{
				return b.SqrDistanceToBox(a.m_vCenter) <= a.m_fRadius * a.m_fRadius;
			}
			float fRadii = a.m_fRadius + b.m_fRadius;
			return (a.m_vCenter - b.m_vCenter).sqrMagnitude <= fRadii * fRadii;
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
		internal bool Raycast(Ray ray, out float distance)
		{
			if (m_eKind == EKind.Box)
			{
				return RayBox(ray.origin, ray.direction, out distance);
			}
			return RaySphere(ray.origin, ray.direction, m_vCenter, m_fRadius, out distance);
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float radius, out float distance)
		{
			distance = 0f;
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
			return true;
		}

		bool RayBox(Vector3 o, Vector3 d, out float distance)
		{
			distance = 0f;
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
			distance = fEnter;
			return true;
		}
	}
}
