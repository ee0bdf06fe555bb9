// Stand-in for UnityEngine.Material (Unity's engine can't be had here): a property store, nothing is drawn. What Set*
// writes, Get* reads back by name; color is "_Color" and mainTexture "_MainTex", as in Unity's shaders. A copy
// (new Material(m), Instantiate, a renderer's instance) has its own tables.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// Names the game's shaders all have; HasProperty answers true for them and for any name that was set.
		static readonly string[] s_CommonProperties = { "_Color", "_MainTex", "_TintColor" };

		Shader m_Shader;
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector4> m_TextureST = new Dictionary<string, Vector4>();
		Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
		HashSet<string> m_Keywords = new HashSet<string>();
		int m_nRenderQueue = -1;

		// The renderer that made this copy by reading its material; any other renderer copies it again.
		internal Object m_Owner;

		public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }

		// The blank placeholder that stands in for a material asset (the art isn't here): it has a blank main texture.
		internal Material() : this((Shader)null)
		{
			m_Textures["_MainTex"] = new Texture2D();
		}

		// A missing shader gets Unity's error shader rather than failing.
		public Material(Shader shader)
		{
			m_Shader = shader != null ? shader : Shader.Find("Hidden/InternalErrorShader");
			globalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
		}

		public Material(Material source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			name = source.name;
			m_Shader = source.m_Shader;
			m_nRenderQueue = source.m_nRenderQueue;
			globalIlluminationFlags = source.globalIlluminationFlags;
			CopyTables(source);
		}

		void CopyTables(Material source)
		{
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_TextureST = new Dictionary<string, Vector4>(source.m_TextureST);
			m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		internal override Object CloneObject()
		{
			Material copy = (Material)base.CloneObject();
			copy.CopyTables(this);
			copy.m_Owner = null;
			return copy;
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		// -1 (the default) means the shader's own queue.
		public int renderQueue
		{
			get
			{
				if (m_nRenderQueue >= 0)
				{
					return m_nRenderQueue;
				}
				return m_Shader != null ? m_Shader.m_nRenderQueue : 2000;
			}
			set { m_nRenderQueue = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public bool HasProperty(string name)
		{
			return Array.IndexOf(s_CommonProperties, name) >= 0 || m_Floats.ContainsKey(name) || m_Vectors.ContainsKey(name)
				|| m_Textures.ContainsKey(name) || m_TextureST.ContainsKey(name) || m_Matrices.ContainsKey(name);
		}

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float f;
			return m_Floats.TryGetValue(name, out f) ? f : 0f;
		}

		// Colours and vectors share one table, as in Unity.
		public void SetColor(string name, Color value)
		{
			m_Vectors[name] = value;
		}

		// A colour never set reads white, the default of the colour properties of Unity's shaders.
		public Color GetColor(string name)
		{
			Vector4 v;
			return m_Vectors.TryGetValue(name, out v) ? (Color)v : Color.white;
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Vectors[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			m_Textures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture tex;
			return m_Textures.TryGetValue(name, out tex) ? tex : null;
		}

		// Scale in x, y and offset in z, w, as Unity's "_ST" vectors.
		Vector4 GetST(string name)
		{
			Vector4 v;
			return m_TextureST.TryGetValue(name, out v) ? v : new Vector4(1f, 1f, 0f, 0f);
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			Vector4 v = GetST(name);
			m_TextureST[name] = new Vector4(v.x, v.y, value.x, value.y);
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector4 v = GetST(name);
			return new Vector2(v.z, v.w);
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			Vector4 v = GetST(name);
			m_TextureST[name] = new Vector4(value.x, value.y, v.z, v.w);
		}

		public void SetMatrix(string name, Matrix4x4 value)
		{
			m_Matrices[name] = value;
		}

		public void EnableKeyword(string keyword)
		{
			m_Keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			m_Keywords.Remove(keyword);
		}
	}
}
