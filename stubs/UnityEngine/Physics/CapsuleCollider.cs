// Stand-in for UnityEngine.CapsuleCollider (Unity's engine can't be had here): centre, radius, height and axis
// (0 = X, 1 = Y, 2 = Z); in the world the height takes the axis' scale and the radius the larger of the others.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		Vector3 m_vCenter = Vector3.zero;
		float m_fRadius = 0.5f;
		float m_fHeight = 2f;
		int m_nDirection = 1;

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

		public float height
		{
			get { return m_fHeight; }
			set { m_fHeight = value; }
		}

		public int direction
		{
			get { return m_nDirection; }
			set { m_nDirection = value; }
		}

		internal override bool GetWorldShape(out PhysicsShape shape)
		{
			Transform tr = transform;
			Vector3 vScale = tr.lossyScale;
			Vector3 vAxis;
			float fAxisScale;
			float fRadiusScale;
			if (m_nDirection == 0)
			{
				vAxis = Vector3.right;
				fAxisScale = Mathf.Abs(vScale.x);
				fRadiusScale = Mathf.Max(Mathf.Abs(vScale.y), Mathf.Abs(vScale.z));
			}
			else if (m_nDirection == 2)
			{
				vAxis = Vector3.forward;
				fAxisScale = Mathf.Abs(vScale.z);
				fRadiusScale = Mathf.Max(Mathf.Abs(vScale.x), Mathf.Abs(vScale.y));
			}
			else
			{
				vAxis = Vector3.up;
				fAxisScale = Mathf.Abs(vScale.y);
				fRadiusScale = Mathf.Max(Mathf.Abs(vScale.x), Mathf.Abs(vScale.z));
			}
			float fRadius = Mathf.Abs(m_fRadius) * fRadiusScale;
			float fHalfSegment = Mathf.Max(0f, Mathf.Abs(m_fHeight) * fAxisScale * 0.5f - fRadius);
			Vector3 vCenter = tr.TransformPoint(m_vCenter);
			Vector3 vOffset = tr.rotation * vAxis * fHalfSegment;
			shape = PhysicsShape.Capsule(vCenter - vOffset, vCenter + vOffset, fRadius);
			return true;
		}
	}
}
