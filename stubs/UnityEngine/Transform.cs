// Stand-in for UnityEngine.Transform (Unity's engine can't be had here): the hierarchy with local and world
// position, rotation and scale, as Unity computes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		Vector3 m_vLocalPosition = Vector3.zero;
		Quaternion m_qLocalRotation = Quaternion.identity;
		Vector3 m_vLocalScale = Vector3.one;

		/// <summary>
		/// Set only by this transform's own setters and SetParent. Unity also sets it on the
		/// children when an ancestor moves, and that does not happen here.
		/// </summary>
		public bool hasChanged { get; set; }

		public Vector3 localPosition
		{
			get { return m_vLocalPosition; }
			set { m_vLocalPosition = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return m_vLocalScale; }
			set { m_vLocalScale = value; hasChanged = true; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_vLocalPosition : m_Parent.TransformPoint(m_vLocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_qLocalRotation : m_Parent.rotation * m_qLocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_qLocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_vLocalScale : Vector3.Scale(m_Parent.lossyScale, m_vLocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_vLocalPosition, m_qLocalRotation, m_vLocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		/// <summary>
		/// Private here, unlike Unity's public property. It inverts the full world matrix, so a
		/// zero scale anywhere up the chain gives no usable inverse.
		/// </summary>
		Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			// Parenting to itself or to a descendant is ignored without a word, while Unity
			// refuses it with a logged error.
			if (parent == m_Parent || (parent != null && parent.IsChildOf(this)))
			{
				return;
			}
			Vector3 vPosition = position;
			Quaternion qRotation = rotation;
			Vector3 vScale = lossyScale;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
				m_GameObject.m_strScene = parent.gameObject.m_strScene;
			}
			if (worldPositionStays)
			{
				position = vPosition;
				rotation = qRotation;
				Vector3 vParentScale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Div(vScale.x, vParentScale.x), Div(vScale.y, vParentScale.y), Div(vScale.z, vParentScale.z));
			}
			hasChanged = true;
			EngineLoop.RefreshActive(m_GameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform tr = this; tr != null; tr = tr.m_Parent)
			{
				if (tr == parent)
				{
					return true;
				}
			}
			return false;
		}

		// A name, or a path of names separated by '/', below this transform.
		public Transform Find(string name)
		{
			Transform tr = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in tr.m_Children)
				{
					if (child.name == part)
					{
						found = child;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				tr = found;
			}
			return tr;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		/// <summary>
		/// Walks a copy of the child list, so a child reparented during the loop is still visited.
		/// Unity steps through the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return localToWorldMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return worldToLocalMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		// Along the transform's own axes, as Unity's default Space.Self
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		// About the transform's own axes, as Unity's default Space.Self
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 vDir = worldPosition - position;
			if (vDir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(vDir, worldUp);
			}
		}
	}
}
