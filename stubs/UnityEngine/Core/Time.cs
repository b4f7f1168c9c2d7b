// Stand-in for UnityEngine's Time (Unity engine): a fixed 1/60 s frame step, scaled and unscaled time, the
// fixed-step clock and the frame count. Internal time is kept in doubles; the public values are floats as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 60f;
        internal const double Epsilon = 1e-6;

        internal static double timeD;
        internal static double unscaledTimeD;
        internal static double fixedTimeD;
        internal static double fixedAccumulator;
        internal static double levelLoadTimeD;
        internal static bool inFixedStep;
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = FrameStep;
        private static int s_FrameCount;

        public static float time => inFixedStep ? (float)fixedTimeD : (float)timeD;

        public static double timeAsDouble => inFixedStep ? fixedTimeD : timeD;

        public static float deltaTime => inFixedStep ? s_FixedDeltaTime : s_DeltaTime;

        public static float unscaledTime => (float)unscaledTimeD;

        public static float unscaledDeltaTime => s_UnscaledDeltaTime;

        /// <summary>
        /// This stub returns the raw frame step with no smoothing, unlike Unity, which smooths
        /// deltaTime over recent frames.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;

        public static float fixedTime => (float)fixedTimeD;

        public static float fixedUnscaledDeltaTime => s_FixedDeltaTime;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f;
        }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static int frameCount => s_FrameCount;

        public static float realtimeSinceStartup => (float)unscaledTimeD;

        public static double realtimeSinceStartupAsDouble => unscaledTimeD;

        public static float timeSinceLevelLoad => (float)(timeD - levelLoadTimeD);

        internal static void Advance()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = FrameStep;
            s_DeltaTime = FrameStep * s_TimeScale;
            unscaledTimeD += FrameStep;
            timeD += s_DeltaTime;
            fixedAccumulator += s_DeltaTime;
        }

        // True while another fixed step is due; moves the fixed clock forward by one step.
        internal static bool NextFixedStep()
        {
            if (fixedAccumulator + Epsilon < s_FixedDeltaTime)
            {
                return false;
            }
            fixedAccumulator -= s_FixedDeltaTime;
            fixedTimeD += s_FixedDeltaTime;
            return true;
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = fixedAccumulator = levelLoadTimeD = 0;
            inFixedStep = false;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = FrameStep;
            s_FrameCount = 0;
            maximumDeltaTime = 1f / 3f;
        }
    }
}
