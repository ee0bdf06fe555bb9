// Stand-in for UnityEngine.CanvasGroup (Unity's engine can't be had here): its alpha kept as state, nothing is drawn.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public CanvasGroup()
		{
			alpha = 1f;
		}

		public float alpha { get; set; }
	}
}
