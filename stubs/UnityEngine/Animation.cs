// Stand-in for Unity's legacy Animation component: clips by name whose states play in game time. Nothing moves.
// On an object that the stand-in made in place of a scene object, playing a name the component lacks adds a
// placeholder clip of that name, as the scene would have held it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public bool legacy { get; set; }

        AnimationClip() { length = 1f; }
    }

    public sealed class AnimationState
    {
        internal float _startTime;
        internal bool _playing;
        float _offset;

        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; speed = 1f; }

        public string name { get; private set; }
        public AnimationClip clip { get; private set; }
        public float speed { get; set; }
        public float length { get { return clip.length; } }

        public float time
        {
            get { return _playing ? _offset + (Time.time - _startTime) * speed : _offset; }
            set { _offset = value; _startTime = Time.time; }
        }

        public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }

        internal bool Running { get { return _playing && time < length; } }
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return _states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName) { _states[newName] = new AnimationState(newName, clip); }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _states.Values)
                    if (state.Running) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.Running;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            if (!_states.ContainsKey(animation) && gameObject._standIn)
                AddClip(Serialization.Placeholder<AnimationClip>(animation), animation);
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState other in _states.Values) other._playing = false;
            float offset = state.time;
            state._playing = true;
            state.time = offset;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in _states.Values)
            {
                state._playing = false;
                state.time = 0f;
            }
        }
    }
}
