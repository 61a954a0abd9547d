// Stand-in for Unity's Application (UnityEngine): paths, frame rate, quit and the log event, headless.
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_DataPath;

        public static event LogCallback logMessageReceived;

        // The Assets folder of the working directory, unless SetDataPath named another.
        public static string dataPath { get { return s_DataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }

        public static void SetDataPath(string path) { s_DataPath = path; }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { EngineLoop.QuitRequested = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
