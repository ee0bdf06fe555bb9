// Stand-in for UnityEngine.RaycastHit (Unity's engine can't be had here): what a raycast hit, as Unity reports it.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal float m_fDistance;
		internal Collider m_Collider;

		public float distance
		{
			get { return m_fDistance; }
			set { m_fDistance = value; }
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
