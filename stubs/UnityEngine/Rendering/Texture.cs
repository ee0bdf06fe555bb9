// Stand-in for UnityEngine.Texture (Unity's engine can't be had here): the base of Texture2D, RenderTexture and
// Cubemap; size and sampling settings kept as state, no pixels on a GPU.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected Texture()
		{
			filterMode = FilterMode.Bilinear;
			wrapMode = TextureWrapMode.Repeat;
		}

		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public float mipMapBias { get; set; }
	}
}
