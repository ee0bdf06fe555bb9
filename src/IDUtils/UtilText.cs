using UnityEngine;
using System.Text;
using System.Globalization;

namespace IDUtils
{
	// Text helpers for the GUI
	public static class UtilText
	{
		// Formats the score (e.g. "D9") and puts the separator at the given places, counted from the right end of the
		// text as it grows: FormatScore(1234567, "D9", " ", 3, 7) -> "001 234 567"
		public static string FormatScore(long nScore, string strFormat, string strSeparator, params int[] tGroups)
		{
			StringBuilder sb = new StringBuilder(nScore.ToString(strFormat, CultureInfo.InvariantCulture));

			if (tGroups != null && !string.IsNullOrEmpty(strSeparator))
			{
				for (int i = 0; i < tGroups.Length; ++i)
				{
					// Counted from the right of the current text, separators already inserted
					// included. "001234567" with 3 gives "001234 567"; then 7 on that 10-character
					// text gives "001 234 567".
					int nIndex = sb.Length - tGroups[i];

					// No separator at either end or right after a minus sign.
					if (nIndex > 0 && nIndex < sb.Length && sb[nIndex - 1] != '-')
						sb.Insert(nIndex, strSeparator);
				}
			}

			return sb.ToString();
		}

		// Rich text that shows the string in the color
		public static string SetColor(Color vColor, string strText)
		{
			// RGBA output, so the color's alpha goes into the tag as well.
			return "<color=#" + ColorUtility.ToHtmlStringRGBA(vColor) + ">" + strText + "</color>";
		}
	}
}
