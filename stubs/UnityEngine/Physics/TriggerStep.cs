// Stand-in for the trigger part of Unity's physics step (Unity's engine can't be had here): each fixed step,
// the overlaps of the scene's enabled colliders raise OnTriggerEnter, OnTriggerStay and OnTriggerExit as in Unity:
// at least one of the pair is a trigger, at least one has a Rigidbody (on its object or a parent) that detects
// collisions, the two are not on the same Rigidbody and not ignored by Physics.IgnoreCollision. A collider that is
// disabled, deactivated or destroyed while inside leaves without OnTriggerExit, as Unity documents.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		class TriggerEntry
		{
			public Collider m_Collider;
			public Rigidbody m_Rigidbody;
			public PhysicsShape m_Shape;
			public Bounds m_Bounds;
		}

		class TriggerPair
		{
			public Collider m_A;
			public Collider m_B;
		}

		class TriggerEvent
		{
			public string m_strMessage;
			public Collider m_A;
			public Collider m_B;
		}

		static Dictionary<long, TriggerPair> s_TriggerPairs = new Dictionary<long, TriggerPair>();

		static partial void StepPhysics()
		{
			Physics.PruneIgnored();
			List<TriggerEntry> entries = GatherColliders();
			HashSet<Collider> live = new HashSet<Collider>();
			foreach (TriggerEntry e in entries)
			{
				live.Add(e.m_Collider);
			}
			// Sweep along x over the world AABBs, then the exact test.
			entries.Sort((a, b) => a.m_Bounds.min.x.CompareTo(b.m_Bounds.min.x));
			Dictionary<long, TriggerPair> current = new Dictionary<long, TriggerPair>();
			List<TriggerEvent> events = new List<TriggerEvent>();
			for (int i = 0; i < entries.Count; i++)
			{
				TriggerEntry a = entries[i];
				float fMaxX = a.m_Bounds.max.x;
				for (int j = i + 1; j < entries.Count && entries[j].m_Bounds.min.x <= fMaxX; j++)
				{
					TriggerEntry b = entries[j];
					if (!a.m_Collider.isTrigger && !b.m_Collider.isTrigger)
					{
						continue;
					}
					if (a.m_Rigidbody == null && b.m_Rigidbody == null)
					{
						continue;
					}
					if (a.m_Rigidbody != null && a.m_Rigidbody == b.m_Rigidbody)
					{
						continue;
					}
					if (!a.m_Bounds.Intersects(b.m_Bounds))
					{
						continue;
					}
					long nKey = Physics.PairKey(a.m_Collider, b.m_Collider);
					if (Physics.IsIgnored(nKey) || !PhysicsShape.Overlap(a.m_Shape, b.m_Shape))
					{
						continue;
					}
					TriggerPair pair;
					if (!s_TriggerPairs.TryGetValue(nKey, out pair))
					{
						pair = new TriggerPair { m_A = a.m_Collider, m_B = b.m_Collider };
						events.Add(new TriggerEvent { m_strMessage = "OnTriggerEnter", m_A = pair.m_A, m_B = pair.m_B });
					}
					else
					{
						events.Add(new TriggerEvent { m_strMessage = "OnTriggerStay", m_A = pair.m_A, m_B = pair.m_B });
					}
					current[nKey] = pair;
				}
			}
			foreach (KeyValuePair<long, TriggerPair> old in s_TriggerPairs)
			{
				if (!current.ContainsKey(old.Key) && live.Contains(old.Value.m_A) && live.Contains(old.Value.m_B))
				{
					events.Add(new TriggerEvent { m_strMessage = "OnTriggerExit", m_A = old.Value.m_A, m_B = old.Value.m_B });
				}
			}
			s_TriggerPairs = current;
			foreach (TriggerEvent ev in events)
			{
				SendTrigger(ev.m_A, ev.m_B, ev.m_strMessage);
				SendTrigger(ev.m_B, ev.m_A, ev.m_strMessage);
			}
		}

		// The colliders that take part: enabled, on active scene objects, not under a Rigidbody that ignores collisions.
		static List<TriggerEntry> GatherColliders()
		{
			List<TriggerEntry> entries = new List<TriggerEntry>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component co in go.m_Components)
				{
					Collider col = co as Collider;
					if (col == null || col.m_bDestroyed || !col.enabled)
					{
						continue;
					}
					Rigidbody rb = col.attachedRigidbody;
					if (rb != null && !rb.detectCollisions)
					{
						continue;
					}
					PhysicsShape shape;
					if (!col.GetWorldShape(out shape))
					{
						continue;
					}
					entries.Add(new TriggerEntry { m_Collider = col, m_Rigidbody = rb, m_Shape = shape, m_Bounds = shape.GetBounds() });
				}
			}
			return entries;
		}

		// To every awoken script on the collider's object, disabled ones too, and on its Rigidbody's object if that is another.
		static void SendTrigger(Collider self, Collider other, string message)
		{
			if (self.m_bDestroyed || other.m_bDestroyed)
			{
				return;
			}
			GameObject go = self.gameObject;
			SendTriggerTo(go, other, message);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != go)
			{
				SendTriggerTo(rb.gameObject, other, message);
			}
		}

		static void SendTriggerTo(GameObject go, Collider other, string message)
		{
			foreach (Component co in go.m_Components.ToArray())
			{
				MonoBehaviour mb = co as MonoBehaviour;
				if (mb != null && !mb.m_bDestroyed && mb.m_bAwoken && !other.m_bDestroyed)
				{
					Send(mb, message, other);
				}
			}
		}
	}
}
