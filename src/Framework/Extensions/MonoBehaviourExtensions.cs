using System;
using System.Collections;
using UnityEngine;

namespace LanleVan.Framework.Extensions
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Calls callback once a frame, after the frame's Update and so before the next frame's physics steps,
        /// while the behaviour's object is active.
        /// </summary>
        public static void EnableEarlyUpdate(this MonoBehaviour behaviour, Action callback)
        {
            behaviour.StartCoroutine(EveryFrame(null, callback));
        }

        /// <summary>
        /// Calls callback after each physics step's collision messages, while the behaviour's object is active.
        /// </summary>
        public static void EnableLateFixedUpdate(this MonoBehaviour behaviour, Action callback)
        {
            behaviour.StartCoroutine(EveryFrame(new WaitForFixedUpdate(), callback));
        }

        private static IEnumerator EveryFrame(YieldInstruction wait, Action callback)
        {
            while (true)
            {
                yield return wait;
                callback();
            }
        }
    }
}
