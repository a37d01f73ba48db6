// Stand-in for UnityEngine.Time (Unity is not here): a fixed 0.02 s frame scaled by timeScale; no wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_level, s_real; // kept in double so long runs add up exactly
        static float s_scale = 1f;

        public static float deltaTime { get; internal set; } = 0.02f;

        public static float fixedDeltaTime { get; internal set; } = 0.02f;

        public static float time => (float)s_time;

        public static float timeSinceLevelLoad { get => (float)s_level; internal set => s_level = value; }

        public static float realtimeSinceStartup => (float)s_real;

        public static float timeScale { get => s_scale; set => s_scale = value < 0 ? 0 : value; }

        internal static void Advance()
        {
            double d = 0.02 * s_scale;
            deltaTime = (float)d;
            fixedDeltaTime = 0.02f;
            s_time += d;
            s_level += d;
            s_real += 0.02;
        }

        internal static void ResetClock()
        {
            s_time = s_level = s_real = 0;
            s_scale = 1f;
            deltaTime = 0.02f;
            fixedDeltaTime = 0.02f;
        }
    }
}
