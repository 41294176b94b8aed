// Stand-in for the Unity engine API (UnityEngine, UnityEngine.Audio): no sound is made; an AudioSource is
// playing for its clip's length (divided by pitch, on unscaled time) unless it loops, and one-shots likewise.
// AudioClip.Create gives a clip its length (samples / frequency).
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public bool loadInBackground, preloadAudioData = true;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        float[] _data;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * Math.Max(1, channels)] };
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public bool GetData(float[] data, int offsetSamples) { if (_data == null) return false; Array.Copy(_data, offsetSamples, data, 0, Math.Min(data.Length, _data.Length - offsetSamples)); return true; }
        public bool SetData(float[] data, int offsetSamples) { if (_data == null) return false; Array.Copy(data, 0, _data, offsetSamples, Math.Min(data.Length, _data.Length - offsetSamples)); return true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float _volume = 1f, _pitch = 1f;
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get => _pitch; set => _pitch = value; }
        public bool loop, mute, playOnAwake = true, bypassEffects, bypassListenerEffects, bypassReverbZones, ignoreListenerVolume, ignoreListenerPause, spatialize;
        public float spatialBlend, panStereo, reverbZoneMix = 1f, dopplerLevel = 1f, spread, minDistance = 1f, maxDistance = 500f;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public AudioVelocityUpdateMode velocityUpdateMode;

        float _start = -1f, _pausedAt = -1f, _oneShotEnd = -1f;
        static float Now => Time.unscaledTime;
        bool Live => enabled && gameObject != null && gameObject.activeInHierarchy;
        float Duration => clip == null ? 0f : clip.length / Mathf.Max(Mathf.Abs(_pitch), 1e-4f);

        public bool isPlaying
        {
            get
            {
                if (!Live) return false;
                bool main = _start >= 0f && _pausedAt < 0f && clip != null && (loop || Now < _start + Duration);
                return main || Now < _oneShotEnd;
            }
        }
        public bool isVirtual => false;
        public float time
        {
            get { if (_start < 0f || clip == null) return 0f; float t = ((_pausedAt >= 0f ? _pausedAt : Now) - _start) * Mathf.Abs(_pitch); return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length); }
            set { _start = (_pausedAt >= 0f ? _pausedAt : Now) - value / Mathf.Max(Mathf.Abs(_pitch), 1e-4f); }
        }
        public int timeSamples { get => clip == null ? 0 : (int)(time * clip.frequency); set { if (clip != null) time = (float)value / clip.frequency; } }

        public void Play() { if (!Live) { Debug.LogWarning("Can not play a disabled audio source"); return; } _start = Now; _pausedAt = -1f; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); if (_start >= 0f) _start += delay; }
        public void PlayScheduled(double time) => Play();
        public void Stop() { _start = -1f; _pausedAt = -1f; _oneShotEnd = -1f; }
        public void Pause() { if (_start >= 0f && _pausedAt < 0f) _pausedAt = Now; }
        public void UnPause() { if (_pausedAt >= 0f) { _start += Now - _pausedAt; _pausedAt = -1f; } }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !Live) return;
            _oneShotEnd = Mathf.Max(_oneShotEnd, Now + clip.length / Mathf.Max(Mathf.Abs(_pitch), 1e-4f));
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = clip; s.volume = volume; s.Play();
            Destroy(go, clip.length);
        }

        /// <summary>Called by the frame loop: Play On Awake starts the clip when the source becomes enabled.</summary>
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

}

namespace UnityEngine.Audio
{
    /// <summary>Exposed mixer parameters are kept by name.</summary>
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> _params = new System.Collections.Generic.Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup;
        public bool SetFloat(string name, float value) { _params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _params.TryGetValue(name, out value);
        public bool ClearFloat(string name) => _params.Remove(name);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name, audioMixer = this };
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer; }
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;
        public void TransitionTo(float timeToReach) { }
    }
}
