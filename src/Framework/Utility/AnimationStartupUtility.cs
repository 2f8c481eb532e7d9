/*
 * Each time the object is enabled, plays the named clip on its Animation component from a random
 * start time between time.x and time.y. If the component or the clip is missing, it logs a warning
 * with the object's hierarchy path instead.
 */
using UnityEngine;
using LanleVan.Framework.Log;
using LanleVan.Framework.Extensions;

namespace LanleVan.Framework.Utility
{
    public class AnimationStartupUtility : MonoBehaviour
    {
        public Vector2 time;
        public string animationName;

        private static Notify Log = Notify.GetInstance(typeof(AnimationStartupUtility));

        public void OnEnable()
        {
            if (animation != null && animation[animationName] != null)
            {
                // Random.Range with floats can return either end; for example, time (0.5, 2)
                // starts the clip anywhere from 0.5 to 2 seconds in.
                float randomTime = Random.Range(time.x, time.y);
                animation[animationName].time = randomTime;
                animation.Play(animationName);
            }
            else if (animation == null)
            {
                Log.Warning(gameObject, "Couldn't find animation component on GameObject: {0}", gameObject.GetNodePath());
            }
            else if (animation[animationName] == null)
            {
                Log.Warning(gameObject, "Couldnt' find animation with name: {0} on GameObject: {1}", animationName, gameObject.GetNodePath());
            }
        }
    }
}
