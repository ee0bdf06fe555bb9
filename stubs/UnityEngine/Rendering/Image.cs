// Stand-in for UnityEngine.UI.Image (Unity's UI library can't be had here): its tint kept as state, nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Image()
		{
			color = Color.white;
		}

		public Color color { get; set; }
	}
}
