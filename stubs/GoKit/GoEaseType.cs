// Stand-in for GoKit's GoEaseType and its ease functions (the library can't be had here): Robert Penner's
// easing equations on a normalized time t in [0, 1], giving 0 at the start and 1 at the end.
using System;

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	QuadIn,
	QuadOut,
	QuadInOut,
	CubicIn,
	CubicOut,
	CubicInOut,
	QuartIn,
	QuartOut,
	QuartInOut,
	QuintIn,
	QuintOut,
	QuintInOut,
	ExpoIn,
	ExpoOut,
	ExpoInOut,
	CircIn,
	CircOut,
	CircInOut,
	ElasticIn,
	ElasticOut,
	ElasticInOut,
	BackIn,
	BackOut,
	BackInOut,
	BounceIn,
	BounceOut,
	BounceInOut
}

internal static class GoEase
{
	const float kBack = 1.70158f;

	internal static float Evaluate(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineIn:
				return 1f - (float)Math.Cos(t * Math.PI * 0.5);
			case GoEaseType.SineOut:
				return (float)Math.Sin(t * Math.PI * 0.5);
			case GoEaseType.SineInOut:
				return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case GoEaseType.QuadIn:
				return t * t;
			case GoEaseType.QuadOut:
				return -t * (t - 2f);
			case GoEaseType.QuadInOut:
				return InOut(GoEaseType.QuadIn, t);
			case GoEaseType.CubicIn:
				return t * t * t;
			case GoEaseType.CubicOut:
				t -= 1f;
				return t * t * t + 1f;
			case GoEaseType.CubicInOut:
				return InOut(GoEaseType.CubicIn, t);
			case GoEaseType.QuartIn:
				return t * t * t * t;
			case GoEaseType.QuartOut:
				t -= 1f;
				return 1f - t * t * t * t;
			case GoEaseType.QuartInOut:
				return InOut(GoEaseType.QuartIn, t);
			case GoEaseType.QuintIn:
				return t * t * t * t * t;
			case GoEaseType.QuintOut:
				t -= 1f;
				return t * t * t * t * t + 1f;
			case GoEaseType.QuintInOut:
				return InOut(GoEaseType.QuintIn, t);
			case GoEaseType.ExpoIn:
				return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
			case GoEaseType.ExpoOut:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
			case GoEaseType.ExpoInOut:
				return InOut(GoEaseType.ExpoIn, t);
			case GoEaseType.CircIn:
				return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
			case GoEaseType.CircOut:
				t -= 1f;
				return (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
			case GoEaseType.CircInOut:
				return InOut(GoEaseType.CircIn, t);
			case GoEaseType.ElasticIn:
				return ElasticIn(t, 0.3f);
			case GoEaseType.ElasticOut:
				return 1f - ElasticIn(1f - t, 0.3f);
			case GoEaseType.ElasticInOut:
				// Penner's in-out elastic uses a longer period
				return t < 0.5f ? 0.5f * ElasticIn(t * 2f, 0.45f) : 1f - 0.5f * ElasticIn(2f - t * 2f, 0.45f);
			case GoEaseType.BackIn:
				return t * t * ((kBack + 1f) * t - kBack);
			case GoEaseType.BackOut:
				t -= 1f;
				return t * t * ((kBack + 1f) * t + kBack) + 1f;
			case GoEaseType.BackInOut:
			{
				float s = kBack * 1.525f;
				t *= 2f;
				if (t < 1f)
				{
					return 0.5f * (t * t * ((s + 1f) * t - s));
				}
				t -= 2f;
				return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			}
			case GoEaseType.BounceIn:
				return 1f - BounceOut(1f - t);
			case GoEaseType.BounceOut:
				return BounceOut(t);
			case GoEaseType.BounceInOut:
				return t < 0.5f ? 0.5f * (1f - BounceOut(1f - t * 2f)) : 0.5f * BounceOut(t * 2f - 1f) + 0.5f;
			default:
				return t;
		}
	}

	// The in-out form of a symmetric ease: its In on the first half, mirrored on the second.
	static float InOut(GoEaseType easeIn, float t)
	{
		if (t < 0.5f)
		{
			return 0.5f * Evaluate(easeIn, t * 2f);
		}
		return 1f - 0.5f * Evaluate(easeIn, 2f - t * 2f);
	}

	static float ElasticIn(float t, float period)
	{
		if (t <= 0f)
		{
			return 0f;
		}
		if (t >= 1f)
		{
			return 1f;
		}
		float s = period / 4f;
		t -= 1f;
		return -(float)(Math.Pow(2.0, 10.0 * t) * Math.Sin((t - s) * (2.0 * Math.PI) / period));
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
