// Stand-in for UnityEngine.Debug: log lines go to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // A development build only when the start is told so, as Unity's "Development Build" option makes one.
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("DEVELOPMENT_BUILD") == "1";

        public static void Log(object message) => Console.WriteLine(Format(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + Format(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("[error] " + Format(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("[exception] " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        static string Format(object message) => message == null ? "Null" : message.ToString();
    }
}
