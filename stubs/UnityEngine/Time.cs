// Engine stand-in: UnityEngine.Time, advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		static double s_Time;
		static double s_RealTime;
		static double s_LevelLoadTime;
		static float s_DeltaTime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float deltaTime { get { return s_DeltaTime; } }
		public static float time { get { return (float)s_Time; } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }

		internal static void Advance(float dt)
		{
			s_FrameCount++;
			// Unlike Unity, deltaTime is not capped by a maximumDeltaTime here.
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
			s_RealTime += dt;
		}

		internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }

		internal static void Defaults()
		{
			s_Time = 0;
			s_RealTime = 0;
			s_LevelLoadTime = 0;
			s_DeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
