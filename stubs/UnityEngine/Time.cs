// Stand-in for UnityEngine.Time (Unity's engine can't be had here): the clock, advanced by EngineLoop each frame,
// with timeScale honoured; the real-time clock is the loop's too, so that runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		static float s_fDeltaTime;
		static float s_fFrameDeltaTime;
		static float s_fTimeScale = 1f;
		static bool s_bInFixedStep;

		public static float deltaTime
		{
			get { return s_bInFixedStep ? fixedDeltaTime : s_fDeltaTime; }
		}

		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedTime { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }

		public static float timeScale
		{
			get { return s_fTimeScale; }
			set { s_fTimeScale = value < 0f ? 0f : value; }
		}

		static Time()
		{
			ResetClock();
		}

		internal static void ResetClock()
		{
			s_fDeltaTime = 0f;
			s_fFrameDeltaTime = 0f;
			s_fTimeScale = 1f;
			unscaledDeltaTime = 0f;
			time = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			fixedTime = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}

		internal static void BeginFrame(float realDelta)
		{
			frameCount++;
			unscaledDeltaTime = realDelta;
			unscaledTime += realDelta;
			realtimeSinceStartup += realDelta;
			s_fDeltaTime = Mathf.Min(realDelta, maximumDeltaTime) * s_fTimeScale;
			s_fFrameDeltaTime = s_fDeltaTime;
			time += s_fDeltaTime;
			timeSinceLevelLoad += s_fDeltaTime;
		}

		internal static void BeginFixedStep()
		{
			s_bInFixedStep = true;
			fixedTime += fixedDeltaTime;
		}

		internal static void EndFixedStep()
		{
			s_bInFixedStep = false;
			s_fDeltaTime = s_fFrameDeltaTime;
		}

		internal static void LevelLoaded()
		{
			timeSinceLevelLoad = 0f;
		}
	}
}
