// Stand-in for UnityEngine.Physics (Unity's engine can't be had here): Raycast over the scene's colliders and
// IgnoreCollision, remembered per pair so that the trigger step leaves the pair alone.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static readonly Dictionary<long, Collider[]> s_IgnoredPairs = new Dictionary<long, Collider[]>();

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			long nKey = PairKey(collider1, collider2);
			if (ignore)
			{
				s_IgnoredPairs[nKey] = new[] { collider1, collider2 };
			}
			else
			{
				s_IgnoredPairs.Remove(nKey);
			}
		}

		// The nearest hit among the enabled colliders on active scene objects whose layer is in layerMask; triggers
		// are hit too (Unity's default); a ray that starts inside a collider doesn't hit it.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool bHit = false;
			float fNearest = maxDistance;
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Component co in go.m_Components.ToArray())
				{
					Collider col = co as Collider;
					RaycastHit hit = new RaycastHit();
					if (col != null && !col.m_bDestroyed && col.enabled && col.RaycastShape(ray, fNearest, ref hit))
					{
						bHit = true;
						fNearest = hit.distance;
						hitInfo = hit;
					}
				}
			}
			return bHit;
		}

		internal static long PairKey(Collider a, Collider b)
		{
			int nA = a.GetInstanceID();
			int nB = b.GetInstanceID();
			if (nA > nB)
			{
				int n = nA;
				nA = nB;
				nB = n;
			}
			return ((long)nA << 32) | (uint)nB;
		}

		internal static bool IsIgnored(long pairKey)
		{
			return s_IgnoredPairs.Count > 0 && s_IgnoredPairs.ContainsKey(pairKey);
		}

		// Forgets the pairs whose colliders are gone.
		internal static void PruneIgnored()
		{
			if (s_IgnoredPairs.Count == 0)
			{
				return;
			}
			List<long> dead = null;
			foreach (KeyValuePair<long, Collider[]> pair in s_IgnoredPairs)
			{
				if (pair.Value[0].m_bDestroyed || pair.Value[1].m_bDestroyed)
				{
					if (dead == null)
					{
						dead = new List<long>();
					}
					dead.Add(pair.Key);
				}
			}
			if (dead != null)
			{
				foreach (long nKey in dead)
				{
					s_IgnoredPairs.Remove(nKey);
				}
			}
		}
	}
}
