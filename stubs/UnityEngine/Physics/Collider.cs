// Stand-in for UnityEngine.Collider (Unity's engine can't be had here): a Component with its own enabled flag,
// isTrigger, the Rigidbody it belongs to and its world shape, which the trigger step and the raycasts use.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_bEnabled = true;
		bool m_bIsTrigger;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public bool isTrigger
		{
			get { return m_bIsTrigger; }
			set { m_bIsTrigger = value; }
		}

		// The Rigidbody on this object or the nearest parent, as Unity attaches it.
		public Rigidbody attachedRigidbody
		{
			get { return m_GameObject == null ? null : m_GameObject.GetComponentInParent<Rigidbody>(); }
		}

		// The world-space AABB of the shape.
		public Bounds bounds
		{
			get
			{
				PhysicsShape shape;
				return GetWorldShape(out shape) ? shape.GetBounds() : new Bounds(transform.position, Vector3.zero);
			}
		}

		// Hits this collider only; a disabled or inactive collider, or a ray that starts inside it, hits nothing.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!m_bEnabled || m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				return false;
			}
			return RaycastShape(ray, maxDistance, ref hitInfo);
		}

		// Ray test against the shape, whatever the collider's state.
		internal bool RaycastShape(Ray ray, float maxDistance, ref RaycastHit hitInfo)
		{
			PhysicsShape shape;
			float fDistance;
			if (!GetWorldShape(out shape) || !shape.Raycast(ray, out fDistance) || fDistance > maxDistance)
			{
				return false;
			}
			hitInfo.m_fDistance = fDistance;
			hitInfo.m_Collider = this;
			return true;
		}

		// The shape in world space from the transform; false for a collider with no shape of its own.
		internal virtual bool GetWorldShape(out PhysicsShape shape)
		{
			shape = new PhysicsShape();
			return false;
		}

		internal static float MaxAbs(float a, float b, float c)
		{
			return Mathf.Max(Mathf.Abs(a), Mathf.Max(Mathf.Abs(b), Mathf.Abs(c)));
		}
	}
}
