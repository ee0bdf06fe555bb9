// Stand-in for UnityEngine.AnimationCurve (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
// Keys sorted by time; cubic Hermite between keys from their out/in tangents; wrap modes outside the keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();
		WrapMode m_PostWrapMode = WrapMode.ClampForever;

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// A copy both ways, as Unity.
		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				SortKeys();
			}
		}

		public int length { get { return m_Keys.Count; } }

		public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

		// Adds a key with smooth tangents; -1 when a key already sits at that time.
		public int AddKey(float time, float value)
		{
			int nIndex = InsertKey(new Keyframe(time, value));
			if (nIndex >= 0)
			{
				SmoothTangents(nIndex, 0f);
			}
			return nIndex;
		}

		// Adds the key as given; -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			return InsertKey(key);
		}

		// Sets both tangents of the key to a blend of the slopes to its neighbours:
		// weight 0 averages them, 1 takes the slope from the previous key, -1 the slope to the next.
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= m_Keys.Count || m_Keys.Count < 2)
			{
				return;
			}
			Keyframe key = m_Keys[index];
			float fSlope;
			if (index == 0)
			{
				fSlope = Slope(key, m_Keys[1]);
			}
			else if (index == m_Keys.Count - 1)
			{
				fSlope = Slope(m_Keys[index - 1], key);
			}
			else
			{
				float fIn = Slope(m_Keys[index - 1], key);
				float fOut = Slope(key, m_Keys[index + 1]);
				fSlope = (1f + weight) * 0.5f * fIn + (1f - weight) * 0.5f * fOut;
			}
			key.inTangent = fSlope;
			key.outTangent = fSlope;
			m_Keys[index] = key;
		}

		public float Evaluate(float time)
		{
			int nCount = m_Keys.Count;
			if (nCount == 0)
			{
				return 0f;
			}
			if (nCount == 1)
			{
				return m_Keys[0].value;
			}
			float fStart = m_Keys[0].time;
			float fEnd = m_Keys[nCount - 1].time;
			float fLength = fEnd - fStart;
			if (time < fStart)
			{
				time = Wrap(time, fStart, fLength, WrapMode.ClampForever);
			}
			else if (time > fEnd)
			{
				time = Wrap(time, fStart, fLength, m_PostWrapMode);
			}
			if (time <= fStart)
			{
				return m_Keys[0].value;
			}
			if (time >= fEnd)
			{
				return m_Keys[nCount - 1].value;
			}
			// the segment holding time
			int nRight = 1;
			while (nRight < nCount - 1 && m_Keys[nRight].time <= time)
			{
				nRight++;
			}
			return Hermite(m_Keys[nRight - 1], m_Keys[nRight], time);
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			float fTangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, fTangent), new Keyframe(timeEnd, valueEnd, fTangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		// Helpers

		int InsertKey(Keyframe key)
		{
			int nIndex = 0;
			while (nIndex < m_Keys.Count && m_Keys[nIndex].time < key.time)
			{
				nIndex++;
			}
			if (nIndex < m_Keys.Count && m_Keys[nIndex].time == key.time)
			{
				return -1;
			}
			m_Keys.Insert(nIndex, key);
			return nIndex;
		}

		void SortKeys()
		{
			// stable, so keys at equal times keep their order
			Keyframe[] keys = m_Keys.ToArray();
			int[] order = new int[keys.Length];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			Array.Sort(order, delegate (int a, int b)
			{
				int nCmp = keys[a].time.CompareTo(keys[b].time);
				return nCmp != 0 ? nCmp : a.CompareTo(b);
			});
			m_Keys.Clear();
			for (int i = 0; i < order.Length; i++)
			{
				m_Keys.Add(keys[order[i]]);
			}
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float fDt = b.time - a.time;
			return Math.Abs(fDt) < 0.0001f ? 0f : (b.value - a.value) / fDt;
		}

		// Brings a time outside the keys back inside them (or onto an end for the clamping modes).
		static float Wrap(float time, float start, float length, WrapMode mode)
		{
			if (length <= 0f)
			{
				return start;
			}
			if (mode == WrapMode.Loop)
			{
				return start + Mathf.Repeat(time - start, length);
			}
			if (mode == WrapMode.PingPong)
			{
				return start + Mathf.PingPong(time - start, length);
			}
			return time;
		}

		static float Hermite(Keyframe k0, Keyframe k1, float time)
		{
			float fDt = k1.time - k0.time;
			if (fDt <= 0f)
			{
				return k0.value;
			}
			// an infinite tangent makes a step
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float t = (time - k0.time) / fDt;
			float t2 = t * t;
			float t3 = t2 * t;
			float fM0 = k0.outTangent * fDt;
			float fM1 = k1.inTangent * fDt;
			float fA = 2f * t3 - 3f * t2 + 1f;
			float fB = t3 - 2f * t2 + t;
			float fC = t3 - t2;
			float fD = -2f * t3 + 3f * t2;
			return fA * k0.value + fB * fM0 + fC * fM1 + fD * k1.value;
		}
	}
}
