// Stand-in for UnityEngine.RaycastHit (Unity's engine can't be had here): what a raycast hit, as Unity reports it.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Vector3 m_vPoint;
		internal Vector3 m_vNormal;
		internal float m_fDistance;
		internal Collider m_Collider;

		public Vector3 point
		{
			get { return m_vPoint; }
			set { m_vPoint = value; }
		}

		public Vector3 normal
		{
			get { return m_vNormal; }
			set { m_vNormal = value; }
		}

		public float distance
		{
			get { return m_fDistance; }
			set { m_fDistance = value; }
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		// The Rigidbody's transform when the collider has one, else the collider's, as in Unity.
		public Transform transform
		{
			get
			{
				if (m_Collider == null)
				{
					return null;
				}
				Rigidbody rb = m_Collider.attachedRigidbody;
				return rb != null ? rb.transform : m_Collider.transform;
			}
		}
	}
}
