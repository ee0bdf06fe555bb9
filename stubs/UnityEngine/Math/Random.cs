// Stand-in for UnityEngine.Random (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
// A xorshift128 generator, as Unity's; seeded from the clock at start, as Unity seeds it.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s_nX;
		static uint s_nY;
		static uint s_nZ;
		static uint s_nW;

		static Random()
		{
			Seed(unchecked((int)DateTime.Now.Ticks ^ Environment.TickCount));
		}

		static void Seed(int seed)
		{
			// spread the seed over the state, never all zero
			s_nX = (uint)seed;
			s_nY = s_nX * 1812433253u + 1u;
			s_nZ = s_nY * 1812433253u + 1u;
			s_nW = s_nZ * 1812433253u + 1u;
		}

		static uint NextUInt()
		{
			uint t = s_nX ^ (s_nX << 11);
			s_nX = s_nY;
			s_nY = s_nZ;
			s_nZ = s_nW;
			s_nW = s_nW ^ (s_nW >> 19) ^ t ^ (t >> 8);
			return s_nW;
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			float t = value;
			return min * (1f - t) + max * t;
		}

		// min..max-1; when min > max, max+1..min; min when equal.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
			}
			if (min > max)
			{
				return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
			}
			return min;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				// uniform: z uniform in -1..1, angle uniform around z
				float fZ = Range(-1f, 1f);
				float fAngle = Range(0f, Mathf.PI * 2f);
				float fR = (float)Math.Sqrt(Math.Max(0f, 1f - fZ * fZ));
				return new Vector3(fR * (float)Math.Cos(fAngle), fR * (float)Math.Sin(fAngle), fZ);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				float fRadius = (float)Math.Pow(value, 1.0 / 3.0);
				return onUnitSphere * fRadius;
			}
		}
	}
}
