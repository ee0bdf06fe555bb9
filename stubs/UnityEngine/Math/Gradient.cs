// Stand-in for UnityEngine.Gradient (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
// Colour keys and alpha keys blend separately; outside the keys the end key holds. A new gradient is opaque white.
using System;

namespace UnityEngine
{
	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		// Copies both ways, sorted by time, as Unity.
		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set
			{
				m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
				Array.Sort(m_ColorKeys, delegate (GradientColorKey a, GradientColorKey b) { return a.time.CompareTo(b.time); });
			}
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set
			{
				m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
				Array.Sort(m_AlphaKeys, delegate (GradientAlphaKey a, GradientAlphaKey b) { return a.time.CompareTo(b.time); });
			}
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int nCount = m_ColorKeys.Length;
			if (nCount > 0)
			{
				int nRight = 0;
				while (nRight < nCount && m_ColorKeys[nRight].time < time)
				{
					nRight++;
				}
				if (nRight == 0)
				{
					c = m_ColorKeys[0].color;
				}
				else if (nRight == nCount)
				{
					c = m_ColorKeys[nCount - 1].color;
				}
				else
				{
					GradientColorKey k0 = m_ColorKeys[nRight - 1];
					GradientColorKey k1 = m_ColorKeys[nRight];
					c = Color.Lerp(k0.color, k1.color, Mathf.InverseLerp(k0.time, k1.time, time));
				}
			}
			float fAlpha = 1f;
			nCount = m_AlphaKeys.Length;
			if (nCount > 0)
			{
				int nRight = 0;
				while (nRight < nCount && m_AlphaKeys[nRight].time < time)
				{
					nRight++;
				}
				if (nRight == 0)
				{
					fAlpha = m_AlphaKeys[0].alpha;
				}
				else if (nRight == nCount)
				{
					fAlpha = m_AlphaKeys[nCount - 1].alpha;
				}
				else
				{
					GradientAlphaKey k0 = m_AlphaKeys[nRight - 1];
					GradientAlphaKey k1 = m_AlphaKeys[nRight];
					fAlpha = Mathf.Lerp(k0.alpha, k1.alpha, Mathf.InverseLerp(k0.time, k1.time, time));
				}
			}
			c.a = fAlpha;
			return c;
		}
	}
}
