// Stand-in for the Unity engine (core): Debug and the logger; warnings and errors go to standard error, plain logs too when UNITY_LOG=1.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        public void Log(LogType logType, object message)
        {
            if (!logEnabled || logType > filterLogType && logType != LogType.Exception) return;
            string text = message is Exception e ? e.ToString() : message?.ToString() ?? "Null";
            if (logType != LogType.Log || Environment.GetEnvironmentVariable("UNITY_LOG") == "1") Console.Error.WriteLine("[unity " + logType + "] " + text);
            // Handlers of logMessageReceived always get an empty stack trace from this stub, while
            // Unity can pass the trace of the logging call.
            Application.Logged(text, "", logType);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }
}
