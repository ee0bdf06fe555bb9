// Stand-in for UnityEngine.Object (Unity's engine can't be had here): Unity's null rules (a destroyed object
// equals null and is false), names, instance ids, Instantiate, Destroy and the Find family.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_nNextInstanceID;

		int m_nInstanceID = ++s_nNextInstanceID;
		string m_strName = "";
		internal bool m_bDestroyed;

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_strName;
		}

		internal virtual void SetName(string value)
		{
			m_strName = value ?? "";
		}

		public int GetInstanceID()
		{
			return m_nInstanceID;
		}

		internal void NewInstanceID()
		{
			m_nInstanceID = ++s_nNextInstanceID;
		}

		// A copy made by Instantiate for objects that are not GameObjects or Components (materials, meshes ...).
		internal virtual Object CloneObject()
		{
			// A shallow copy, so reference fields of a subclass stay shared with the original
			// unless the subclass overrides this, as Material does; Unity copies an object's
			// serialized data instead.
			Object clone = (Object)MemberwiseClone();
			clone.NewInstanceID();
			clone.m_bDestroyed = false;
			return clone;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_bDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool bANull = IsNull(a);
			bool bBNull = IsNull(b);
			if (bANull || bBNull)
			{
				return bANull && bBNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return m_nInstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
			{
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component co = target as Component;
			if (co != null)
			{
				go = co.gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.m_bDontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return EngineLoop.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return EngineLoop.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineLoop.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return EngineLoop.Clone(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		// Active objects of the scene only, as Unity does.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					list.Add(go);
				}
				foreach (Component co in go.m_Components)
				{
					if (type.IsInstanceOfType(co) && (!(co is Behaviour) || ((Behaviour)co).enabled))
					{
						list.Add(co);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(result);
			return result;
		}
	}
}
