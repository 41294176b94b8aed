using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable
{
    /// <summary>
    /// A SimpleAudioEvent whose volume can be faded on a source. The fade runs as a coroutine on the host; a newer
    /// fade on the same source stops the older one. A fade down to 0 stops the source.
    /// </summary>
    public class FadingAudioEvent : SimpleAudioEvent
    {
        private static readonly Dictionary<AudioSource, KeyValuePair<MonoBehaviour, IEnumerator>> Fades =
            new Dictionary<AudioSource, KeyValuePair<MonoBehaviour, IEnumerator>>();

        public float FadeTime = 2f;

        public void Fade(float target, AudioSource source, MonoBehaviour host)
        {
            KeyValuePair<MonoBehaviour, IEnumerator> running;
            if (Fades.TryGetValue(source, out running) && running.Key != null) running.Key.StopCoroutine(running.Value);

            var fade = Fading(target, source);
            Fades[source] = new KeyValuePair<MonoBehaviour, IEnumerator>(host, fade);
            host.StartCoroutine(fade);
        }

        private IEnumerator Fading(float target, AudioSource source)
        {
            var start = source.volume;
            for (float time = 0; time < FadeTime && source; time += Time.deltaTime)
            {
                source.volume = Mathf.Lerp(start, target, time / FadeTime);
                yield return null;
            }
            if (source)
            {
                source.volume = target;
                if (target <= 0) source.Stop();
            }
            Fades.Remove(source);
        }
    }
}
