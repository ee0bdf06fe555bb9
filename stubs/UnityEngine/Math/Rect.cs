// Stand-in for UnityEngine.Rect (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		float m_fX;
		float m_fY;
		float m_fWidth;
		float m_fHeight;

		public Rect(float x, float y, float width, float height)
		{
			m_fX = x;
			m_fY = y;
			m_fWidth = width;
			m_fHeight = height;
		}

		public float x { get { return m_fX; } set { m_fX = value; } }
		public float y { get { return m_fY; } set { m_fY = value; } }
		public float width { get { return m_fWidth; } set { m_fWidth = value; } }
		public float height { get { return m_fHeight; } set { m_fHeight = value; } }

		/// <summary>
		/// Read-only here; Unity's setters for these move that edge and keep the opposite edge
		/// fixed.
		/// </summary>
		public float xMin { get { return m_fX; } }
		public float yMin { get { return m_fY; } }
		public float xMax { get { return m_fX + m_fWidth; } }
		public float yMax { get { return m_fY + m_fHeight; } }

		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_fX, m_fY, m_fWidth, m_fHeight);
		}
	}
}
