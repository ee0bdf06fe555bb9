// Stand-in for UnityEngine.Plane (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
// Points p on the plane satisfy Dot(normal, p) + distance == 0.
using System.Globalization;

namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_vNormal;
		float m_fDistance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_vNormal = inNormal.normalized;
			m_fDistance = -Vector3.Dot(m_vNormal, inPoint);
		}

		public Vector3 normal { get { return m_vNormal; } set { m_vNormal = value; } }
		public float distance { get { return m_fDistance; } set { m_fDistance = value; } }

		// Signed: positive on the side the normal points to.
		public float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(m_vNormal, point) + m_fDistance;
		}

		public bool GetSide(Vector3 point)
		{
			return Vector3.Dot(m_vNormal, point) + m_fDistance > 0f;
		}

		// enter: distance along the ray to the plane; false when parallel or behind the origin.
		public bool Raycast(Ray ray, out float enter)
		{
			float fDirDot = Vector3.Dot(ray.direction, m_vNormal);
			float fOriginDist = -Vector3.Dot(ray.origin, m_vNormal) - m_fDistance;
			if (Mathf.Approximately(fDirDot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = fOriginDist / fDirDot;
			return enter > 0f;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1:F1})", m_vNormal, m_fDistance);
		}
	}
}
