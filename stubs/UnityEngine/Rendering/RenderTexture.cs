// Stand-in for UnityEngine.RenderTexture (Unity's engine can't be had here): state only, nothing is rendered into it;
// temporaries come from a small pool as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_FreeTemporaries = new List<RenderTexture>();
		static RenderTexture s_Active;

		int m_nDepth;
		RenderTextureFormat m_eFormat;
		bool m_bCreated;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			m_nDepth = depth;
			m_eFormat = format;
			antiAliasing = 1;
		}

		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public int antiAliasing { get; set; }

		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		public bool Create()
		{
			m_bCreated = true;
			return true;
		}

		public bool IsCreated()
		{
			return m_bCreated;
		}

		public void Release()
		{
			m_bCreated = false;
		}

		public void DiscardContents()
		{
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return GetTemporary(width, height, 0, RenderTextureFormat.Default);
		}

		/// <summary>
		/// A pooled texture is reused only on the same width, height, depth and format. A released
		/// temporary stays pooled until ResetGlobals, while Unity frees pooled ones that go unused
		/// for a few frames.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < s_FreeTemporaries.Count; i++)
			{
				RenderTexture rt = s_FreeTemporaries[i];
				if (rt != null && rt.width == width && rt.height == height && rt.m_nDepth == depthBuffer && rt.m_eFormat == format)
				{
					s_FreeTemporaries.RemoveAt(i);
					rt.m_bCreated = true;
					return rt;
				}
			}
			RenderTexture created = new RenderTexture(width, height, depthBuffer, format);
			created.Create();
			return created;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_FreeTemporaries.Contains(temp))
			{
				s_FreeTemporaries.Add(temp);
			}
		}

		internal static void ResetGlobals()
		{
			s_Active = null;
			s_FreeTemporaries.Clear();
		}
	}
}
