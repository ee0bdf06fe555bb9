// Stand-in for UnityEngine.TextMesh (Unity's engine can't be had here): the text and its settings kept as state, no
// glyphs. As in Unity it comes with a MeshRenderer, whose bounds come from LocalBounds, an estimate of the text's size
// so that layout code gets sizes that grow with the text, its characterSize and fontSize.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		// Unity's default size of a dynamic font, used when fontSize is 0 (the font's own size).
		const int kDefaultFontSize = 16;
		const int kTabSize = 4;

		static readonly Regex s_RichTextTag = new Regex("</?(b|i|color|size|material)(=[^>]*)?>");

		string m_strText = "";

		public TextMesh()
		{
			color = Color.white;
			characterSize = 1f;
			anchor = TextAnchor.UpperLeft;
		}

		public string text
		{
			get { return m_strText; }
			set { m_strText = value ?? ""; }
		}

		public Color color { get; set; }
		public float characterSize { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }

		// A line is fontSize * characterSize / 10 units high (Unity's text scale) and a character about half as wide;
		// the anchor places the block around the transform's origin.
		internal Bounds LocalBounds()
		{
			string str = s_RichTextTag.Replace(m_strText, "");
			if (str.Length == 0)
			{
				return new Bounds();
			}
			string[] lines = str.Split('\n');
			int nMaxChars = 0;
			foreach (string line in lines)
			{
				int nChars = 0;
				foreach (char c in line)
				{
					nChars += c == '\t' ? kTabSize : (c == '\r' ? 0 : 1);
				}
				nMaxChars = Mathf.Max(nMaxChars, nChars);
			}
			float fLineHeight = (fontSize > 0 ? fontSize : kDefaultFontSize) * characterSize * 0.1f;
			float fWidth = nMaxChars * fLineHeight * 0.5f;
			float fHeight = lines.Length * fLineHeight;
			int nColumn = (int)anchor % 3;
			int nRow = (int)anchor / 3;
			float fCenterX = nColumn == 0 ? fWidth * 0.5f : (nColumn == 2 ? -fWidth * 0.5f : 0f);
			float fCenterY = nRow == 0 ? -fHeight * 0.5f : (nRow == 2 ? fHeight * 0.5f : 0f);
			return new Bounds(new Vector3(fCenterX, fCenterY, 0f), new Vector3(fWidth, fHeight, 0f));
		}
	}
}
