// Stand-in for UnityEngine.GameObject (Unity's engine can't be had here): active state, name, tag, layer,
// its components and the Find family.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_bActiveSelf = true;
		internal bool m_bActiveInHierarchy;
		internal bool m_bAsset;
		internal bool m_bDontDestroyOnLoad;
		internal string m_strScene;

		/// <summary>
		/// Any string is accepted as a tag in this stub, and FindWithTag with an unknown tag just
		/// returns null; Unity throws when an undefined tag is set or searched for.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			EngineLoop.Register(this);
			AddComponentInternal(typeof(Transform));
			m_bActiveInHierarchy = true;
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform
		{
			get { return (Transform)m_Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_bActiveInHierarchy && !m_bDestroyed; }
		}

		public Scene scene
		{
			get { return new Scene(m_bDontDestroyOnLoad ? "DontDestroyOnLoad" : m_strScene); }
		}

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value)
			{
				return;
			}
			m_bActiveSelf = value;
			EngineLoop.RefreshActive(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent req = (RequireComponent)attr;
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component co = AddComponentInternal(componentType);
			EngineLoop.ComponentAdded(co);
			return co;
		}

		internal Component AddComponentInternal(Type componentType)
		{
			Component co = (Component)Activator.CreateInstance(componentType, true);
			co.m_GameObject = this;
			m_Components.Add(co);
			return co;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component co in m_Components)
			{
				if (type.IsInstanceOfType(co) && !co.m_bDestroyed)
				{
					return co;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return m_Components.Where(co => co is T && !co.m_bDestroyed).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(transform, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform tr, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !tr.gameObject.activeInHierarchy)
			{
				return;
			}
			list.AddRange(tr.gameObject.GetComponents<T>());
			foreach (Transform child in tr.m_Children.ToArray())
			{
				CollectInChildren(child, includeInactive, list);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform tr = transform; tr != null; tr = tr.parent)
			{
				T co = tr.gameObject.GetComponent<T>();
				if (co != null)
				{
					return co;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Calls the named method on every MonoBehaviour of this object, private ones too.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool bReceived = false;
			// Inactive objects get the message too in this stub, and so do disabled scripts; Unity
			// sends no messages to an object deactivated with SetActive.
			foreach (Component co in m_Components.ToArray())
			{
				MonoBehaviour mb = co as MonoBehaviour;
				if (mb != null && !mb.m_bDestroyed)
				{
					bReceived |= EngineLoop.Send(mb, methodName, value);
				}
			}
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			return Primitives.Create(type);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
				{
					Transform tr = root.transform.Find(parts[1]);
					if (tr != null && tr.gameObject.activeInHierarchy)
					{
						return tr.gameObject;
					}
				}
				return null;
			}
			return EngineLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return EngineLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}

	}
}
