// Stand-in for UnityEngine's Debug (Unity engine): log lines go to Engine.Output with a level prefix
// ("[log] ", "[warning] ", "[error] ", "[exception] "); drawing calls do nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each overload ends in one of four prefixed writers through Engine.Write, and the context
    /// argument is dropped, unlike Unity, which uses it to select the object in the Editor.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Fixed at false, unlike Unity, where it is always true in the Editor.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Engine.Write("[log] " + Text(message));

        public static void Log(object message, Object context) => Log(message);

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));

        public static void LogWarning(object message) => Engine.Write("[warning] " + Text(message));

        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogWarningFormat(Object context, string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message) => Engine.Write("[error] " + Text(message));

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception) => Engine.Write("[exception] " + exception);

        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                LogError("Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                LogError(message);
            }
        }

        public static void Assert(bool condition, object message, Object context) => Assert(condition, message);

        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                LogError(string.Format(format, args));
            }
        }

        /// <summary>
        /// Does nothing, unlike Unity, which pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
