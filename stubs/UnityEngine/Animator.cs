// Stand-in for Unity's Animator: it keeps its parameters and its current state, whose normalized time advances with
// game time (at the animator's speed, a second a loop). Playing a state or setting a trigger starts a state anew.
// Nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public struct AnimatorStateInfo
    {
        internal int _nameHash;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public int shortNameHash { get { return _nameHash; } }
        public int fullPathHash { get { return _nameHash; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == _nameHash; }
    }

    public sealed class Animator : Behaviour
    {
        static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        readonly HashSet<int> _triggers = new HashSet<int>();
        int _state;
        float _stateTime;
        float _lastUpdate;

        public Animator() { speed = 1f; }

        public float speed { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name ?? "") hash = unchecked(hash * 31 + c);
            _names[hash] = name;
            return hash;
        }

        // Game time since the state began, at the animator's speed.
        void Advance()
        {
            if (enabled) _stateTime += (Time.time - _lastUpdate) * speed;
            _lastUpdate = Time.time;
        }

        void StartState(int hash)
        {
            Advance();
            _state = hash;
            _stateTime = 0f;
        }

        public void Update(float deltaTime)
        {
            Advance();
            _stateTime += deltaTime * speed;
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { StartState(StringToHash(stateName)); _stateTime = normalizedTime; }
        public void Play(int stateNameHash) { StartState(stateNameHash); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo { _nameHash = _state, normalizedTime = _stateTime, length = 1f };
        }

        T Get<T>(int id)
        {
            object value;
            return _parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T);
        }

        public void SetInteger(string name, int value) { _parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { _parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _parameters[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetBool(string name, bool value) { _parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }

        // A trigger starts the state it names.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); StartState(id); }
        public void ResetTrigger(string name) { _triggers.Remove(StringToHash(name)); }
        public bool IsTriggerSet(string name) { return _triggers.Contains(StringToHash(name)); }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        static float Between(float t, int count, Func<int, float> time, Func<int, float> value, float empty)
        {
            if (count == 0) return empty;
            if (t <= time(0)) return value(0);
            for (int i = 1; i < count; i++)
                if (t <= time(i)) return Mathf.Lerp(value(i - 1), value(i), Mathf.InverseLerp(time(i - 1), time(i), t));
            return value(count - 1);
        }

        public Color Evaluate(float time)
        {
            GradientColorKey[] c = colorKeys;
            return new Color(
                Between(time, c.Length, i => c[i].time, i => c[i].color.r, 1f),
                Between(time, c.Length, i => c[i].time, i => c[i].color.g, 1f),
                Between(time, c.Length, i => c[i].time, i => c[i].color.b, 1f),
                Between(time, alphaKeys.Length, i => alphaKeys[i].time, i => alphaKeys[i].alpha, 1f));
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // A curve through its keys, Hermite between each pair as the engine evaluates it.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time > keys[i].time) continue;
                Keyframe a = keys[i - 1], b = keys[i];
                float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                       + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
