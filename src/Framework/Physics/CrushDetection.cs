/*
 * Decides whether this object is squeezed between opposing contacts and, once that has held for a
 * set time, fires the callback held by the PhysicsDetector base. During each physics step,
 * OnCollisionStay gathers one averaged normal per collision on an allowed layer and notes whether
 * any collider carries an allowed component. LateFixedUpdate then tests the gathered normals, sets
 * a per-frame flag and empties the list. Update turns the flag into a timed crush, and FixedUpdate
 * resets the flag before each physics step, so a frame that runs no step keeps the last step's flag.
 */
using System;
using System.Collections.Generic;
using LanleVan.Framework.Extensions;
using LanleVan.Framework.Log;
using UnityEngine;

namespace LanleVan.Framework.Physics
{
    [Serializable]
    public class CrushDetectionVariables
    {
        /// <summary>
        /// Shows debug messages
        /// </summary>
        public bool showDebug;

        /// <summary>
        /// The maximum number of collisions to perform a pairwise comparison on
        /// if there are more collision normals than this in the list then a VectorSumTest is performed.
        /// </summary>
        public int maxPairwiseComparisons = 5;

        /// <summary>
        /// The angle between collision normals to consider it squeezed
        /// </summary>
        public float angleThreshold = 150f;

        /// <summary>
        /// The sum of the collision normals to consider it squeezed
        /// </summary>
        public float vectorSumThreshold = 0.25f;

        /// <summary>
        /// The amount of time the object must be crushed before it is triggered
        /// </summary>
        public float durationThreshold = 0.1f;

        /// <summary>
        /// Copies every threshold but leaves showDebug unchanged.
        /// </summary>
        public void Init(CrushDetectionVariables variables)
        {
            this.maxPairwiseComparisons = variables.maxPairwiseComparisons;
            this.angleThreshold = variables.angleThreshold;
            this.vectorSumThreshold = variables.vectorSumThreshold;
            this.durationThreshold = variables.durationThreshold;
        }
    }

    /// <summary>
    /// This class detects if an object is being crushed
    /// </summary>
    public class CrushDetector : PhysicsDetector
    {
        private static Notify Log = Notify.GetInstance(typeof(CrushDetector));

        private bool hasLegalCrusher;
        private bool isBeingCrushed;
        private bool crushedThisFrame;
        private float crushStartTime;

        /// <summary>
        /// Defaults apply until Init copies values in; later edits to the caller's object have no
        /// effect here.
        /// </summary>
        private CrushDetectionVariables variables = new CrushDetectionVariables();

        private List<Vector3> collisionNormals = new List<Vector3>();

        // Use this for initialization
        void OnEnable()
        {
            // LateFixedUpdate must run after the step's OnCollisionStay calls, since it reads and
            // then clears the normals they add.
            this.EnableLateFixedUpdate(LateFixedUpdate);
        }

        public void Init(CrushDetectionVariables variables, System.Action callback, int[] layers, Type[] typeArray)
        {
            this.variables.Init(variables);
            Init(callback, layers, typeArray);
        }

        void FixedUpdate()
        {
            crushedThisFrame = false;
        }

        void OnCollisionStay(Collision collision)
        {
            // Without a callback nothing is gathered, so IsSqueezed never sees any normals.
            if (this.onPhysicsEventCallback != null)
            {
                // Onlty add legal collision layers
                if (!IsOnLegalLayer(collision.gameObject))
                {
                    return;
                }

                // Collisions on an allowed layer add their normal even without an allowed
                // component, and one allowed component anywhere in the step is enough for the
                // whole test.
                if (HasLegalComponent(collision.gameObject))
                {
                    hasLegalCrusher = true;
                }

                // Contacts are summed and normalised into one unit direction per collision, so a
                // collision with many contact points counts once; for example, (0,1,0) and (1,0,0)
                // become about (0.71,0.71,0).
                Vector3 normalTotal = Vector3.zero;
                foreach (var contact in collision.contacts)
                {
                    normalTotal += contact.normal;
                }
                normalTotal.Normalize();
                collisionNormals.Add(normalTotal);
            }
        }

        void LateFixedUpdate()
        {
            if (IsSqueezed())
            {
                crushedThisFrame = true;
            }

            // Clearing after each test means the test only ever sees contacts from a single
            // physics step.
            collisionNormals.Clear();
            hasLegalCrusher = false;
        }

        void Clear()
        {
            crushedThisFrame = false;
            collisionNormals.Clear();
            hasLegalCrusher = false;
        }

        // Update is called once per frame
        void Update()
        {
            // Crush time is measured from the first frame the flag is seen, and any frame without
            // the flag resets the timer.
            if (crushedThisFrame)
            {
                if (!isBeingCrushed)
                {
                    isBeingCrushed = true;
                    crushStartTime = Time.time;
                }

                // With durationThreshold 0.1, a crush first seen at time 5.0 fires on the first
                // frame at or after 5.1; with 0, it fires on the same frame.
                if (Time.time - crushStartTime >= variables.durationThreshold)
                {
                    if (this.onPhysicsEventCallback != null)
                    {
                        Log.Debug(this.collider, "You've been crushed!");
                        onPhysicsEventCallback();
                        // The timer is not restarted here, so continued squeezing fires the
                        // callback again on the next frame that sees the flag.
                        Clear();
                    }
                }
            }
            else
            {
                isBeingCrushed = false;
            }
        }

        private bool IsSqueezed()
        {
            if (!hasLegalCrusher)
            {
                return false;
            }
            // A single contact can't oppose anything, so fewer than two normals never counts as a
            // squeeze.
            if (collisionNormals.Count < 2)
            {
                return false;
            }
            // The pairwise test runs only below maxPairwiseComparisons (with the default of 5, up
            // to four normals); at that count or more only the sum test runs, as the number of
            // pairs grows quadratically.
            if (collisionNormals.Count < variables.maxPairwiseComparisons)
            {
                return IsSqueezedVectorSum() || IsSqueezedPairwise();
            }
            return IsSqueezedVectorSum();
        }

        private bool IsSqueezedPairwise()
        {
            for (int i = 0; i < collisionNormals.Count - 1; i++)
            {
                for (int j = i + 1; j < collisionNormals.Count; j++)
                {
                    float angle = Vector3.Angle(collisionNormals[i], collisionNormals[j]);
                    // The angle lies between 0 and 180 degrees; with the default of 150, (0,1,0)
                    // against (0,-1,0) gives 180 and counts, while (0,1,0) against (1,0,0) gives
                    // 90 and doesn't.
                    if (angle > variables.angleThreshold)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsSqueezedVectorSum()
        {
            if (collisionNormals.Count < 2)
            {
                return false;
            }

            Vector3 sum = Vector3.zero;
            foreach (var normal in collisionNormals)
            {
                sum += normal;
            }
            // Opposing unit normals cancel, so (0,1,0) and (0,-1,0) sum to length 0, under the
            // default of 0.25, while two equal normals sum to 2.
            return sum.magnitude < variables.vectorSumThreshold;
        }
    }

}
