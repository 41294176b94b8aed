using UnityEngine;

namespace GALMEZA.Reusable.Scriptable
{
    /// <summary>
    /// A sound asset that knows how to play itself on a source.
    /// </summary>
    public abstract class AudioEvent : ScriptableObject
    {
        public abstract void Play(AudioSource source);
    }
}
