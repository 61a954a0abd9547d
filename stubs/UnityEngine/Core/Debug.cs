// Stand-in for Unity's Debug (UnityEngine): logs to the console and to Application.logMessageReceived, headless.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void Break() { }

        // Log goes to standard output, the rest to standard error.
        static void Write(LogType type, object message)
        {
            var e = message as Exception;
            string text = e != null ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            string stackTrace = e?.StackTrace ?? "";
            if (type == LogType.Log)
            {
                Console.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(type + ": " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
