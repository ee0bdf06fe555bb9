// Stand-in for UnityEngine.Rigidbody (Unity's engine can't be had here): no dynamics. Forces and torques are
// ignored, position and MovePosition move the transform; detectCollisions takes its colliders out of the
// trigger step; a Rigidbody is what lets trigger messages be sent at all, as in Unity.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		bool m_bDetectCollisions = true;
		bool m_bIsKinematic;
		Vector3 m_vCenterOfMass = Vector3.zero;

		public bool detectCollisions
		{
			get { return m_bDetectCollisions; }
			set { m_bDetectCollisions = value; }
		}

		public bool isKinematic
		{
			get { return m_bIsKinematic; }
			set { m_bIsKinematic = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// Local to the body; kept as set (Unity would derive it from the colliders until set).
		public Vector3 centerOfMass
		{
			get { return m_vCenterOfMass; }
			set { m_vCenterOfMass = value; }
		}

		public Vector3 worldCenterOfMass
		{
			get { return transform.position + transform.rotation * m_vCenterOfMass; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		// No dynamics here: forces and torques change nothing.
		public void AddForce(Vector3 force)
		{
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
		}

		public void AddTorque(Vector3 torque)
		{
		}

		public void AddRelativeTorque(Vector3 torque)
		{
		}
	}
}
