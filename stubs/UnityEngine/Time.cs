// Stand-in for the Unity engine API (UnityEngine): Time, advanced by the host's frames (Engine.Frame).
namespace UnityEngine
{
    public static class Time
    {
        static float _deltaTime;
        public static float time { get; private set; }
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// The value is fixed here; in Unity it can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; internal set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Advances only by host frame steps, unlike Unity's real clock.
            realtimeSinceStartup += dt;
            _deltaTime = System.Math.Min(dt, 0.3333333f);
            time += _deltaTime;
        }
        internal static void ResetAll()
        {
            time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = _deltaTime = 0f;
            frameCount = 0; inFixedTimeStep = false;
        }
    }
}
