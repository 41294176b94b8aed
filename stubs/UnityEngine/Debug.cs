// Stand-in for the Unity engine API (UnityEngine): Debug, printing to the console.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message, string stack = "")
        {
            string text = message == null ? "Null" : message is Object o && !o ? "null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, stack, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString(), exception?.StackTrace ?? "");
        /// <summary>
        /// DrawRay draws nothing in this stub, unlike Unity, which draws the ray as a line in the
        /// Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
