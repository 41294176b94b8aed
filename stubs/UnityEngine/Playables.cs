// Stand-in for the Unity engine API (UnityEngine.Playables, UnityEngine.Profiling): a PlayableDirector that
// plays for its duration on the frame time, and a Profiler whose samples do nothing.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold, Loop, None }
    public class PlayableAsset : ScriptableObject { public virtual double duration => 0; }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public DirectorWrapMode extrapolationMode;
        public bool playOnAwake = true;
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public PlayState state { get; private set; }
        public event Action<PlayableDirector> played, paused, stopped;

        public void Play() { state = PlayState.Playing; played?.Invoke(this); }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Pause() { state = PlayState.Paused; paused?.Invoke(this); }
        public void Resume() => state = PlayState.Playing;
        public void Stop() { state = PlayState.Paused; time = 0; stopped?.Invoke(this); }
        public void Evaluate() { }

        /// <summary>Called by the frame loop: time runs while playing; at the end it holds, loops or stops.</summary>
        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (extrapolationMode == DirectorWrapMode.Loop && duration > 0) time %= duration;
            else if (extrapolationMode == DirectorWrapMode.None) Stop();
            else time = duration;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
    }
}
