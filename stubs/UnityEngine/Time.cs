// Stand-in for Unity's Time: game time runs in fixed frames (1/30 s by default) so that a run is repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal static float _frameLength = 1f / 30f;
        static float _timeScale = 1f;

        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedTime { get { return time; } }
        public static float fixedDeltaTime { get { return _frameLength; } set { } }
        public static float maximumDeltaTime { get; set; }
        public static int captureFramerate { get; set; }

        internal static float _levelLoadTime;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = _frameLength;
            deltaTime = _frameLength * _timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = unscaledTime = deltaTime = unscaledDeltaTime = _levelLoadTime = 0f;
            _timeScale = 1f;
        }
    }
}
