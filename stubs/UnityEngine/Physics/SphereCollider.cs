// Stand-in for UnityEngine.SphereCollider (Unity's engine can't be had here): centre and radius; in the world
// the radius is scaled by the largest lossyScale component, as Unity does.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		Vector3 m_vCenter = Vector3.zero;
		float m_fRadius = 0.5f;

		public Vector3 center
		{
			get { return m_vCenter; }
			set { m_vCenter = value; }
		}

		public float radius
		{
			get { return m_fRadius; }
			set { m_fRadius = value; }
		}

		internal override bool GetWorldShape(out PhysicsShape shape)
		{
			Transform tr = transform;
			Vector3 vScale = tr.lossyScale;
			shape = PhysicsShape.Sphere(tr.TransformPoint(m_vCenter), Mathf.Abs(m_fRadius) * MaxAbs(vScale.x, vScale.y, vScale.z));
			return true;
		}
	}
}
