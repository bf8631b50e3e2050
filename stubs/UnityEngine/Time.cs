// Stand-in for Unity's Time (UnityEngine): simulated time, advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedAccumulator;
        internal static float s_FrameDelta;
        internal static int s_FrameCount;
        internal static bool s_InFrame, s_InFixed, s_InEndOfFrame;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_UnscaledTime;

        /// FrameStep * timeScale (fixedDeltaTime inside FixedUpdate, as in Unity).
        public static float deltaTime => s_InFixed ? s_FixedDeltaTime : s_InFrame ? s_FrameDelta : EngineHost.FrameStep * s_TimeScale;
        public static float unscaledDeltaTime => EngineHost.FrameStep;
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }

        /// <summary>
        /// Not in Unity's Time: zeroes the clocks, frame count and frame flags and restores Unity's
        /// startup timeScale 1 and fixedDeltaTime 0.02.
        /// </summary>
        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedAccumulator = 0;
            s_FrameCount = 0;
            s_InFrame = s_InFixed = s_InEndOfFrame = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
