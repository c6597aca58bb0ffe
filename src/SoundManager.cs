/*
 * Plays sounds by key: one AudioSource per key, added to this object on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AudioHelper
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        /// <summary>
        /// One source per key, added on the first Play of that key and reused after it. Stop and
        /// IsPlaying treat a key that was never played as silent.
        /// </summary>
        private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

        public void Play(string key, bool loop)
        {
            AudioSource source;
            if (!sources.TryGetValue(key, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                sources[key] = source;
            }
            // Loop is set again on every call, so playing a key with loop false ends its earlier
            // looping. AudioSource.Play restarts a source that is already playing.
            source.loop = loop;
            source.Play();
        }

        public void Stop(string key)
        {
            AudioSource source;
            if (sources.TryGetValue(key, out source))
            {
                source.Stop();
            }
        }

        public bool IsPlaying(string key)
        {
            AudioSource source;
            if (sources.TryGetValue(key, out source))
            {
                return source.isPlaying;
            }
            return false;
        }
    }
}
