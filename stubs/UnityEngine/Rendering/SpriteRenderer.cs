// Stand-in for UnityEngine.SpriteRenderer (Unity's engine can't be had here): the sprite and its tint kept as state,
// nothing is drawn.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public SpriteRenderer()
		{
			color = Color.white;
		}

		public Sprite sprite { get; set; }
		public Color color { get; set; }
	}
}
