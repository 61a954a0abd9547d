// Stand-in for Unity's Time (UnityEngine): a fixed step per frame and the wall clock, headless.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        internal static double s_Time;
        internal static bool s_InFixedStep;

        public static float time { get { return (float)s_Time; } }

        public static float deltaTime { get { return s_InFixedStep ? EngineLoop.FixedStep : EngineLoop.FrameStep; } }

        public static float unscaledDeltaTime { get { return EngineLoop.FrameStep; } }

        public static float smoothDeltaTime { get { return EngineLoop.FrameStep; } }

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        internal static void Reset()
        {
            s_Time = 0;
            frameCount = 0;
            s_Clock.Restart();
        }
    }
}
