// Stand-in for UnityEngine.MaterialPropertyBlock (Unity's engine can't be had here): per-renderer overrides kept by
// name; Renderer.SetPropertyBlock keeps a copy, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class MaterialPropertyBlock
	{
		internal Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		internal Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

		public void SetTexture(string name, Texture value)
		{
			m_Textures[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Vectors[name] = value;
		}

		internal MaterialPropertyBlock Copy()
		{
			MaterialPropertyBlock copy = new MaterialPropertyBlock();
			copy.m_Textures = new Dictionary<string, Texture>(m_Textures);
			copy.m_Vectors = new Dictionary<string, Vector4>(m_Vectors);
			return copy;
		}
	}
}
