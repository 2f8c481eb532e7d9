/*
 * Holds serialisable tuning values for a penetration check: how deep an overlap may go before it
 * counts, and how far from an origin point to look for overlapping colliders.
 */
using System;
using LanleVan.Framework.Extensions;
using LanleVan.Framework.Log;
using UnityEngine;

namespace LanleVan.Framework.Physics
{
    [Serializable]
    public class PenetrationDetectionVariables
    {

        /// <summary>
        /// Shows debug messages
        /// </summary>
        public bool showDebug;

        /// <summary>
        /// The maximum amount something can penetrate before its triggered
        /// </summary>
        public float maxPenetrationAllowed = 0.5f;

        /// <summary>
        /// The distance from an origin point to test for overlapping colliders
        /// </summary>
        public float testLength = 10;

        /// <summary>
        /// Copies both limits from another instance and leaves showDebug as it is.
        /// </summary>
        public void Init(PenetrationDetectionVariables variables)
        {
            this.maxPenetrationAllowed = variables.maxPenetrationAllowed;
            this.testLength = variables.testLength;
        }
    }

}
