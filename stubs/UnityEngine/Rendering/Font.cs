// Stand-in for UnityEngine.Font (Unity's engine can't be had here): no glyphs; a font carries its material, which for
// the blank placeholders that Resources.Load makes is a blank material.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		/// <summary>
		/// Private in this stub, whereas Unity's Font() constructor is public.
		/// </summary>
		Font()
		{
			material = new Material();
		}

		public Material material { get; set; }
	}
}
