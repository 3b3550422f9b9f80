// Stand-in for UnityEngine: audio - clips with a length and sources that keep their playing state (nothing is heard).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Audio runs on unscaled time, so a paused game does not hold sounds.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        internal AudioClip lastPlayed;
        bool _playing;
        float _start, _pausedAt = -1f, _oneShotEnd = float.NegativeInfinity;

        public float time
        {
            get
            {
                if (!_playing)
                    return _pausedAt >= 0f ? _pausedAt : 0f;
                float t = Time.unscaledTime - _start, len = clip != null ? clip.length : 0f;
                return loop && len > 0f ? t % len : Math.Min(t, len);
            }
            set { _start = Time.unscaledTime - value; if (!_playing) _pausedAt = value; }
        }

        public bool isPlaying
        {
            get
            {
                bool main = _playing && clip != null && (loop || Time.unscaledTime - _start < clip.length);
                return main || Time.unscaledTime < _oneShotEnd;
            }
        }

        public void Play()
        {
            _start = Time.unscaledTime - (_pausedAt > 0f ? _pausedAt : 0f);
            _pausedAt = -1f;
            _playing = true;
            lastPlayed = clip;
        }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's loudness by it; only the
        /// end of the longest one-shot is kept.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
                return;
            lastPlayed = clip;
            _oneShotEnd = Math.Max(_oneShotEnd, Time.unscaledTime + clip.length);
        }

        public void Pause()
        {
            if (!_playing)
                return;
            _pausedAt = time;
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
            _pausedAt = -1f;
            _oneShotEnd = float.NegativeInfinity;
        }
    }
}
