// Stand-in for UnityEngine.ColorUtility (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
namespace UnityEngine
{
	public class ColorUtility
	{
		// "RRGGBBAA", upper-case hex.
		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
		}
	}
}
