// Stand-in for the Unity engine API (UnityEngine): Application (paths, platform, quit, log events).
// HOST: persistentDataPath comes from env UNITY_PERSISTENT_DATA_PATH (default <LocalApplicationData>/SurvivalGame) and is settable.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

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
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "SurvivalGame");
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "2019.4.0f1";
        public static string identifier { get; set; } = "com.galmeza.survival";
        public static string productName { get; set; } = "Survival";
        public static string companyName { get; set; } = "GALMEZA";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set once Quit was asked for (the host decides what to do).</summary>
        public static bool quitRequested { get; private set; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
        internal static void ResetAll() { logMessageReceived = null; quitting = null; focusChanged = null; quitRequested = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (var o in Object.FindObjectsOfType<MonoBehaviour>()) Messages.Call(o, "OnApplicationQuit");
            quitting?.Invoke();
        }
        /// <summary>HOST: the app goes to or comes back from the background (OnApplicationPause / OnApplicationFocus).</summary>
        public static void SetPaused(bool paused)
        {
            foreach (var o in Object.FindObjectsOfType<MonoBehaviour>()) { Messages.Call(o, "OnApplicationFocus", !paused); Messages.Call(o, "OnApplicationPause", paused); }
            focusChanged?.Invoke(!paused);
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }
}
