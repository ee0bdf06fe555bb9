namespace MineTra
{
	public static class UtilText
	{
		// Rich text that shows the string in the color of the color asset
		public static string SetColor(SOColor pColor, string strText)
		{
			// pColor must not be null; its _Color is read directly.
			return IDUtils.UtilText.SetColor(pColor._Color, strText);
		}
	}
}
