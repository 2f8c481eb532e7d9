// Stand-in for Unity's audio: nothing is heard. An AudioSource plays its clip in time (unscaled, as the engine's
// audio ignores timeScale): isPlaying turns false once the clip's length has passed unless it loops, time advances
// and goes back to 0 when the clip ends, and volume, pitch and the other settings are kept.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public sealed class AudioClip : Object
    {
        // A placeholder clip, as the stand-in makes for sound it does not have, lasts a second.
        float _length = 1f;

        AudioClip() { }

        public float length { get { return _length; } }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                _length = frequency > 0 ? lengthSamples / (float)frequency : 0f
            };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; }
        public static bool pause { get; set; }

        static AudioListener() { volume = 1f; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool _playing;
        float _startTime;
        float _offset;
        readonly List<float> _oneShotEnds = new List<float>();
        AudioClip _clip;

        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
            priority = 128;
            dopplerLevel = 1f;
            minDistance = 1f;
            maxDistance = 500f;
            panLevel = 1f;
            rolloffMode = AudioRolloffMode.Logarithmic;
        }

        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (value != _clip) _playing = false;
                _clip = value;
            }
        }

        public float volume { get; set; }
        public float pitch { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public int priority { get; set; }
        public float dopplerLevel { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public float spread { get; set; }
        public float panLevel { get; set; }
        public float spatialBlend { get; set; }

        static float Now { get { return Time.unscaledTime; } }

        float Elapsed { get { return _offset + Mathf.Max(0f, Now - _startTime) * Mathf.Abs(pitch); } }

        bool ClipPlaying
        {
            get { return _playing && _clip != null && (loop || Elapsed < _clip.length); }
        }

        public bool isPlaying
        {
            get { return ClipPlaying || _oneShotEnds.Any(end => end > Now); }
        }

        public float time
        {
            get
            {
                if (_clip == null || !_playing) return _offset;
                float elapsed = Elapsed;
                return loop && _clip.length > 0f ? elapsed % _clip.length : elapsed < _clip.length ? elapsed : 0f;
            }
            set
            {
                _offset = value;
                _startTime = Mathf.Max(_startTime, Now);
            }
        }

        public void Play()
        {
            _playing = _clip != null;
            _startTime = Now;
        }

        public void PlayDelayed(float delay)
        {
            _playing = _clip != null;
            _startTime = Now + delay;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            _oneShotEnds.RemoveAll(end => end <= Now);
            _oneShotEnds.Add(Now + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
        }

        public void Stop()
        {
            _playing = false;
            _offset = 0f;
            _oneShotEnds.Clear();
        }

        public void Pause()
        {
            if (!ClipPlaying) return;
            _offset = time;
            _playing = false;
        }

        public void UnPause() { Play(); }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
    }
}
