// Unity stand-in: UnityEngine.Time, simulated: each frame advances it by PlayerLoop.FrameStep.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FixedStep = 0.02f;
        internal static double s_Time;
        internal static bool s_InFixedStep;
        static double s_Realtime;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static float s_TimeScale = 1f;

        // Inside a fixed step it is the fixed step, as in Unity.
        public static float deltaTime
        {
            get { return s_InFixedStep ? FixedStep : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float realtimeSinceStartup
        {
            // It is simulated here: it grows only by the steps passed to Advance, unlike Unity,
            // where realtimeSinceStartup follows the wall clock.
            get { return (float)s_Realtime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        internal static void Advance(float step)
        {
            s_UnscaledDeltaTime = step;
            s_DeltaTime = step * s_TimeScale;
            s_Realtime += step;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_Realtime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
        }

        internal static double realtime
        {
            get { return s_Realtime; }
        }
    }
}
