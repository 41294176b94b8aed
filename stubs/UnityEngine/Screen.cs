// Stand-in for the Unity engine API (UnityEngine): Screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        internal static void ResetAll() { width = 1920; height = 1080; fullScreen = true; }
        /// <summary>
        /// The change applies at once here; Unity applies it when the frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }
}
