// Stand-ins for UnityEngine.GUI and GUISkin (Unity's engine can't be had here): the immediate-mode GUI draws nothing;
// a button is never clicked and a toggle keeps its value.
namespace UnityEngine
{
	public static class GUI
	{
		static Color s_Color = Color.white;

		public static Color color
		{
			get { return s_Color; }
			set { s_Color = value; }
		}

		public static void Label(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}

		internal static void ResetGlobals()
		{
			s_Color = Color.white;
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
	}
}
