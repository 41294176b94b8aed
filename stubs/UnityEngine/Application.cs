// Stand-in for the Unity engine API (UnityEngine): Application (paths, quit, log events).
// HOST: persistentDataPath comes from env UNITY_PERSISTENT_DATA_PATH (default <LocalApplicationData>/SurvivalGame) and is settable.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string _persistent;
        public static string persistentDataPath
        {
            get
            {
                var p = _persistent ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SurvivalGame");
                Directory.CreateDirectory(p);
                return p;
            }
            set => _persistent = value;
        }
        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "SurvivalGame");
        /// <summary>Set once Quit was asked for (the host decides what to do).</summary>
        public static bool quitRequested { get; private set; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
        internal static void ResetAll() { logMessageReceived = null; quitting = null; quitRequested = false; }

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (var o in Object.FindObjectsOfType<MonoBehaviour>()) Messages.Call(o, "OnApplicationQuit");
            quitting?.Invoke();
        }
    }
}
