// Stand-in for UnityEngine.Ray (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_vOrigin;
		Vector3 m_vDirection;

		// The direction is kept normalized.
		public Ray(Vector3 origin, Vector3 direction)
		{
			m_vOrigin = origin;
			m_vDirection = direction.normalized;
		}

		public Vector3 origin { get { return m_vOrigin; } set { m_vOrigin = value; } }
		public Vector3 direction { get { return m_vDirection; } set { m_vDirection = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return m_vOrigin + m_vDirection * distance;
		}

		public override string ToString()
		{
			return "Origin: " + m_vOrigin + ", Dir: " + m_vDirection;
		}
	}
}
