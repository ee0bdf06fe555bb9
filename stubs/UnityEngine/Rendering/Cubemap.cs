// Stand-in for UnityEngine.Cubemap (Unity's engine can't be had here): a size only, no faces are rendered.
namespace UnityEngine
{
	public sealed class Cubemap : Texture
	{
		public Cubemap(int width, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = width;
		}
	}
}
