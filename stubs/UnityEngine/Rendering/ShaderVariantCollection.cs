// Stand-in for UnityEngine.ShaderVariantCollection (Unity's engine can't be had here): there is nothing to compile,
// so WarmUp does nothing.
namespace UnityEngine
{
	public sealed class ShaderVariantCollection : Object
	{
		public void WarmUp()
		{
		}
	}
}
