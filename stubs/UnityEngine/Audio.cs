// Stand-in for the Unity engine API (UnityEngine): no sound is made; an AudioSource is
// playing for its clip's length (divided by pitch, on unscaled time) unless it loops.
// AudioClip.Create gives a clip its length (samples / frequency).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float _volume = 1f, _pitch = 1f;
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get => _pitch; set => _pitch = value; }
        public bool loop;

        float _start = -1f;
        static float Now => Time.unscaledTime;
        bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;
        float Duration => clip == null ? 0f : clip.length / Mathf.Max(Mathf.Abs(_pitch), 1e-4f);

        public bool isPlaying => Live && _start >= 0f && clip != null && (loop || Now < _start + Duration);
        public float time
        {
            get { if (_start < 0f || clip == null) return 0f; float t = (Now - _start) * Mathf.Abs(_pitch); return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length); }
            set { _start = Now - value / Mathf.Max(Mathf.Abs(_pitch), 1e-4f); }
        }

        public void Play() { if (!Live) { Debug.LogWarning("Can not play a disabled audio source"); return; } _start = Now; }
        public void Stop() { _start = -1f; }

        /// <summary>Called by the frame loop: Play On Awake starts the clip when the source becomes enabled.</summary>
        void OnEnable() { if (clip != null) Play(); }
        void OnDisable() { Stop(); }
    }

    public class AudioListener : Behaviour
    {
    }

}
