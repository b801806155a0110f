// Stand-in for Unity's UnityEngine.Time: simulated clock advanced by the stand-in's frame loop (1/60 s a frame).
namespace UnityEngine
{
	/// <summary>
	/// Keeps a simulated clock, unlike Unity, which measures real time: realtimeSinceStartup
	/// returns the simulated unscaled time and not wall-clock time, and smoothDeltaTime returns the
	/// raw frame delta with no smoothing.
	/// </summary>
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDelta, s_FixedTime, s_LevelLoadTime;
		internal static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDelta = s_FixedTime = s_LevelLoadTime = 0f;
			s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_FrameCount = 0; s_InFixed = false;
		}
	}
}
