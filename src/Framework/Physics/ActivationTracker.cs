/*
 * Sets a flag whenever the component is enabled and clears it after two physics steps and the end
 * of the following frame, so other code can tell whether this object was only just switched on.
 * Disabling stops the pending wait and clears the flag at once.
 */
using System.Collections;
using UnityEngine;

namespace LanleVan.Framework.Physics
{
    /// <summary>
    /// This class detects of a game objects was recently activated
    /// </summary>
    public class ActivationTracker : MonoBehaviour
    {
        private bool _activatedThisFrame;
        private Coroutine _coroutine = null;

        /// <summary>
        /// Was Initialized or enabled this frame 
        /// </summary>
        public bool IsActiveThisFrame
        {
            get
            {
                return _activatedThisFrame;
            }
        }

        private void OnEnable()
        {
            _activatedThisFrame = true;
            // The flag stays set across the first two physics steps after enabling, and it is
            // cleared only at the end of a rendered frame.
            _coroutine = StartCoroutine(WaitForFixedUpdates());
        }

        private void OnDisable()
        {
            // Stopping the pending wait keeps it from clearing the flag early after a later
            // enable.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }

            _activatedThisFrame = false;
        }

        private IEnumerator WaitForFixedUpdates()
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            yield return new WaitForEndOfFrame();
            _activatedThisFrame = false;
            _coroutine = null;
        }
    }
}
