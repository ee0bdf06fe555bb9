// Stand-in for UnityEngine.Renderer (Unity's engine can't be had here): state only, nothing is drawn. Materials follow
// Unity's rules: reading material (or materials) makes and keeps this renderer's own copy, sharedMaterial is the
// material itself. The art isn't here, so a renderer that was given no material gets a blank one (a TextMesh's, its
// font's) when first asked. bounds is the world box of the MeshFilter's mesh, or an estimate of a TextMesh's text,
// else a unit box at the transform.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_bEnabled = true;
		internal bool m_bWasVisible;
		Material[] m_Materials;
		internal MaterialPropertyBlock m_PropertyBlock;

		public Renderer()
		{
			lightmapIndex = -1;
			lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
			shadowCastingMode = Rendering.ShadowCastingMode.On;
			receiveShadows = true;
		}

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public int lightmapIndex { get; set; }
		public Vector4 lightmapScaleOffset { get; set; }
		public bool isPartOfStaticBatch { get; internal set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public bool receiveShadows { get; set; }

		public bool isVisible
		{
			get { return m_bEnabled && gameObject.activeInHierarchy && Camera.Sees(this); }
		}

		Material[] Slots()
		{
			if (m_Materials == null)
			{
				m_Materials = new[] { BlankMaterial() };
			}
			return m_Materials;
		}

		Material BlankMaterial()
		{
			TextMesh textMesh = GetComponent<TextMesh>();
			if (textMesh != null && textMesh.font != null && textMesh.font.material != null)
			{
				return textMesh.font.material;
			}
			Material material = new Material();
			material.name = "Default-Material";
			return material;
		}

		// The slot's material, copied first unless this renderer made it.
		Material Instanced(Material[] slots, int index)
		{
			Material material = slots[index];
			if (material != null && !ReferenceEquals(material.m_Owner, this))
			{
				Material copy = new Material(material);
				copy.name = material.name + " (Instance)";
				copy.m_Owner = this;
				slots[index] = copy;
			}
			return slots[index];
		}

		public Material sharedMaterial
		{
			get
			{
				Material[] slots = Slots();
				return slots.Length > 0 ? slots[0] : null;
			}
			set
			{
				if (m_Materials == null || m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		public Material material
		{
			get
			{
				Material[] slots = Slots();
				return slots.Length > 0 ? Instanced(slots, 0) : null;
			}
			set { sharedMaterial = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots().Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material[] materials
		{
			get
			{
				Material[] slots = Slots();
				for (int i = 0; i < slots.Length; i++)
				{
					Instanced(slots, i);
				}
				return (Material[])slots.Clone();
			}
			set { sharedMaterials = value; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_PropertyBlock = properties != null ? properties.Copy() : null;
		}

		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal virtual Bounds WorldBounds()
		{
			TextMesh textMesh = GetComponent<TextMesh>();
			if (textMesh != null)
			{
				return ToWorld(textMesh.LocalBounds());
			}
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			if (mesh != null && mesh.vertexCount > 0)
			{
				return ToWorld(mesh.bounds);
			}
			return ToWorld(new Bounds(Vector3.zero, Vector3.one));
		}

		// The world-space box around a local box's eight corners.
		internal Bounds ToWorld(Bounds local)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 vMin = local.min;
			Vector3 vMax = local.max;
			Bounds world = new Bounds(m.MultiplyPoint3x4(vMin), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? vMax.x : vMin.x, (i & 2) != 0 ? vMax.y : vMin.y, (i & 4) != 0 ? vMax.z : vMin.z);
				world.Encapsulate(m.MultiplyPoint3x4(corner));
			}
			return world;
		}
	}
}
