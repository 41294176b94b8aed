using UnityEngine;

namespace GALMEZA.Reusable.Scriptable
{
    /// <summary>
    /// Plays one of its clips, picked at random, at a random volume and pitch from their ranges.
    /// </summary>
    public class SimpleAudioEvent : AudioEvent
    {
        public AudioClip[] clips = new AudioClip[0];
        public RangedFloatValue Volume = new RangedFloatValue(1, 1, 1);
        public RangedFloatValue Pitch = new RangedFloatValue(1, 1, 1);

        public override void Play(AudioSource source)
        {
            if (clips.Length == 0) return;
            source.clip = clips[Random.Range(0, clips.Length)];
            source.volume = Volume.GetRandomValue();
            source.pitch = Pitch.GetRandomValue();
            source.Play();
        }
    }
}
