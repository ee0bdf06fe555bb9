// Stand-in for UnityEngine.Bounds (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
using System.Globalization;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_vCenter;
		Vector3 m_vExtents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_vCenter = center;
			m_vExtents = size * 0.5f;
		}

		public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
		public Vector3 extents { get { return m_vExtents; } set { m_vExtents = value; } }
		public Vector3 size { get { return m_vExtents * 2f; } set { m_vExtents = value * 0.5f; } }
		public Vector3 min { get { return m_vCenter - m_vExtents; } }
		public Vector3 max { get { return m_vCenter + m_vExtents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_vExtents = (max - min) * 0.5f;
			m_vCenter = min + m_vExtents;
		}

		/// <summary>
		/// Unlike Unity, where Encapsulate and Intersects are public, both are internal here, and
		/// members such as Contains and Expand are absent.
		/// </summary>
		internal void Encapsulate(Vector3 point)
		{
			Vector3 vMin = min;
			Vector3 vMax = max;
			SetMinMax(
				new Vector3(Mathf.Min(vMin.x, point.x), Mathf.Min(vMin.y, point.y), Mathf.Min(vMin.z, point.z)),
				new Vector3(Mathf.Max(vMax.x, point.x), Mathf.Max(vMax.y, point.y), Mathf.Max(vMax.z, point.z)));
		}

		// Touching counts as intersecting.
		internal bool Intersects(Bounds bounds)
		{
			Vector3 vMin = min;
			Vector3 vMax = max;
			Vector3 vOtherMin = bounds.min;
			Vector3 vOtherMax = bounds.max;
			return vMin.x <= vOtherMax.x && vMax.x >= vOtherMin.x && vMin.y <= vOtherMax.y && vMax.y >= vOtherMin.y && vMin.z <= vOtherMax.z && vMax.z >= vOtherMin.z;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_vCenter, m_vExtents);
		}
	}
}
