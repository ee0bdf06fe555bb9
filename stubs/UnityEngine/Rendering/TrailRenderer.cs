// Stand-in for UnityEngine.TrailRenderer (Unity's engine can't be had here): its width multiplier kept as state,
// no trail is drawn.
namespace UnityEngine
{
	public sealed class TrailRenderer : Renderer
	{
		public TrailRenderer()
		{
			widthMultiplier = 1f;
		}

		public float widthMultiplier { get; set; }
	}
}
