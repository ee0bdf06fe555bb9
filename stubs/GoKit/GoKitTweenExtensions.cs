// Stand-in for GoKit's GoKitTweenExtensions (the library can't be had here): the Transform shortcut the game uses.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
	}
}
