// Stand-in for the Unity engine: UnityEngine.Time, simulated (each host frame advances it by a fixed step).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;
        internal static double s_LevelLoadTime;
        internal static double s_FixedTime;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_FrameCount;

        /// <summary>
        /// Zeroes every clock and the frame count and restores fixedDeltaTime 0.02 and timeScale 1;
        /// Unity's Time has no such member.
        /// </summary>
        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_Realtime = s_LevelLoadTime = s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
