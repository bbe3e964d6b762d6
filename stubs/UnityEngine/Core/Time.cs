// Stand-in for the Unity engine (not rebuilt): Time, read from the stand-in's own clock. Each frame is
// 1/60 s of real time, scaled by timeScale for game time, so runs repeat exactly. Inside FixedUpdate,
// time and deltaTime are the fixed step's.
namespace UnityEngine
{
	public static class Time
	{
		internal const double FrameSeconds = 1.0 / 60.0;
		internal static double s_Time, s_FixedTime, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime;
		internal static int s_FrameCount;
		internal static bool s_InFixed;
		static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;

		public static float time { get { return (float)Now; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : (float)s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return (float)s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

		internal static double Now { get { return s_InFixed ? s_FixedTime : s_Time; } }

		internal static void Advance()
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = FrameSeconds;
			s_UnscaledTime += FrameSeconds;
			s_DeltaTime = FrameSeconds * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_FixedTime = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = 0;
			s_FrameCount = 0;
			s_InFixed = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}
	}
}
