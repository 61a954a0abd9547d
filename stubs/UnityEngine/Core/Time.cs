// Stand-in for Unity's Time (UnityEngine): a fixed step per frame, for game time and real time alike, headless.

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static bool s_InFixedStep;

        public static float time { get { return (float)s_Time; } }

        public static float deltaTime { get { return s_InFixedStep ? EngineLoop.FixedStep : EngineLoop.FrameStep; } }

        public static float unscaledDeltaTime { get { return EngineLoop.FrameStep; } }

        public static float smoothDeltaTime { get { return EngineLoop.FrameStep; } }

        public static int frameCount { get; internal set; }

        // The frame loop runs faster than the clock: real time follows it, so that a wait on real time passes within
        // the frames that it runs.
        public static float realtimeSinceStartup { get { return (float)s_Time; } }

        internal static void Reset()
        {
            s_Time = 0;
            frameCount = 0;
        }
    }
}
