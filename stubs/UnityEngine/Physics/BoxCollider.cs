// Stand-in for UnityEngine.BoxCollider (Unity's engine can't be had here): centre and size; in the world an
// oriented box with the transform's rotation and lossyScale.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_vCenter = Vector3.zero;
		Vector3 m_vSize = Vector3.one;

		public Vector3 center
		{
			get { return m_vCenter; }
			set { m_vCenter = value; }
		}

		public Vector3 size
		{
			get { return m_vSize; }
			set { m_vSize = value; }
		}

		internal override bool GetWorldShape(out PhysicsShape shape)
		{
			Transform tr = transform;
			Vector3 vScale = tr.lossyScale;
			Vector3 vHalf = new Vector3(Mathf.Abs(m_vSize.x * vScale.x), Mathf.Abs(m_vSize.y * vScale.y), Mathf.Abs(m_vSize.z * vScale.z)) * 0.5f;
			shape = PhysicsShape.Box(tr.TransformPoint(m_vCenter), tr.rotation, vHalf);
			return true;
		}
	}
}
