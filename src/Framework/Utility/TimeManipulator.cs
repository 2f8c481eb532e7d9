using System.Collections;
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    /// <summary>
    /// Sets the game's time scale, or slows time to a scale for some seconds of real time and then restores it.
    /// </summary>
    public class TimeManipulator : MonoBehaviour
    {
        private float _timeScale = 1f;
        private Coroutine _slowTime;

        public void SetTimeScale(float timeScale)
        {
            StopSlowTime();
            _timeScale = timeScale;
            Time.timeScale = timeScale;
        }

        public void SlowTime(float seconds, float targetTimeScale)
        {
            StopSlowTime();
            _slowTime = StartCoroutine(SlowTimeRoutine(seconds, targetTimeScale));
        }

        private void StopSlowTime()
        {
            if (_slowTime != null)
            {
                StopCoroutine(_slowTime);
                _slowTime = null;
                Time.timeScale = _timeScale;
            }
        }

        private IEnumerator SlowTimeRoutine(float seconds, float targetTimeScale)
        {
            Time.timeScale = targetTimeScale;
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
            Time.timeScale = _timeScale;
            _slowTime = null;
        }

        /// <summary>
        /// value / Time.deltaTime, or fallback when no time has passed.
        /// </summary>
        public static float DivideByDeltaTime(float value, float fallback)
        {
            return Time.deltaTime > 0f ? value / Time.deltaTime : fallback;
        }
    }
}
