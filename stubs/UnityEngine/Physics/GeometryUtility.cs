// Stand-in for UnityEngine.GeometryUtility (Unity's engine can't be had here): a camera's frustum planes and the
// plane test of a bounding box, with Unity's math.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far, as Unity orders them; the normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			return camera.FrustumPlanes();
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 vCenter = bounds.center;
			Vector3 vExtents = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float fReach = Mathf.Abs(n.x) * vExtents.x + Mathf.Abs(n.y) * vExtents.y + Mathf.Abs(n.z) * vExtents.z;
				if (Vector3.Dot(n, vCenter) + plane.distance + fReach < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
