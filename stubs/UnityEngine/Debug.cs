// Stand-in for the Unity engine's Debug: prints to standard output and error, and raises the log callbacks.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true here; in Unity it is true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static readonly Logger logger = new Logger();
        public static Logger unityLogger => logger;

        public static void Log(object message) => Write(message, LogType.Log, null);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(message, LogType.Warning, null);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(message, LogType.Error, null);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition)
                Write("Assertion failed", LogType.Assert, null);
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write(message, LogType.Assert, null);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        /// <summary>
        /// Does nothing here; in Unity it pauses the editor.
        /// </summary>
        public static void Break()
        {
        }

        static void Write(object message, LogType type, string stackTrace)
        {
            if (!logger.logEnabled || (type != LogType.Exception && type > logger.filterLogType))
                return;
            var text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log)
                Console.Out.WriteLine(text);
            else
                Console.Error.WriteLine(type + ": " + text);
            Application.Raise(text, stackTrace ?? string.Empty, type);
        }
    }

    public class Logger
    {
        public bool logEnabled = true;
        public LogType filterLogType = LogType.Log;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
