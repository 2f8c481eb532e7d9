/*
 * Collects every collision reported to this object, both on first contact and on each physics step
 * while contact lasts. It can also report whether any collided object carries an ActivationTracker
 * that was just enabled. Nothing here empties the list on its own, so it keeps growing until
 * ClearCollisions is called.
 */
using System.Collections.Generic;
using LanleVan.Framework.Log;
using UnityEngine;

namespace LanleVan.Framework.Physics
{
    /// <summary>
    /// This class stores a list of collisions
    /// </summary>
    public class CollisionDetector : MonoBehaviour
    {
        static Notify Log = Notify.GetInstance(typeof(CollisionDetector));
        private List<Collision> _collisions = new List<Collision>();

        /// <summary>
        /// Get the current list of collisions
        /// </summary>
        public List<Collision> GetCollisions()
        {
            // The live list is returned, so changes the caller makes alter what this component
            // holds.
            return _collisions;
        }

        /// <summary>
        /// Checks if any collisions happend this Update frame
        /// </summary>
        public bool ActivatedThisFrame()
        {
            // Returns true at the first collision whose object has a tracker with its flag set; an
            // empty list gives false.
            for (int i = 0; i < _collisions.Count; i++)
            {
                // Since collisions are dispatched in FixedUpdate but are detected in InFixedUpdate
                // we need to wait to see if our collided object was recently activated
                if (_collisions[i].collider != null)
                {
                    ActivationTracker tracker = FindActivationTracker(_collisions[i]);
                    if (tracker != null && tracker.IsActiveThisFrame)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the first Activation Tracker
        /// </summary>
        public ActivationTracker FindActivationTracker(Collision collision)
        {
            // Only the transform the collision reports is searched, not its parents or children,
            // and the result is null when that object has no tracker.
            return collision.transform.GetComponent<ActivationTracker>();
        }

        /// <summary>
        /// Clears the current list of collisions this frame
        /// </summary>
        public void ClearCollisions()
        {
            _collisions.Clear();
        }

        private void OnCollisionEnter(UnityEngine.Collision collision)
        {
            _collisions.Add(collision);
        }

        private void OnCollisionStay(UnityEngine.Collision collision)
        {
            // Lasting contacts are added again on every physics step, so one object can appear
            // many times before a clear.
            _collisions.Add(collision);
        }
    }
}
