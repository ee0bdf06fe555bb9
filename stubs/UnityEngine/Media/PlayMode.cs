// Stand-in for UnityEngine.PlayMode (Unity's engine can't be had here): Unity's values.
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
