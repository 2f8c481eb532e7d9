using UnityEngine;

namespace LanleVan.Framework.MathUtility
{
    public static class LerpUtility
    {
        /// <summary>
        /// Linear interpolation that does not clamp t, so an easing curve may overshoot the ends.
        /// </summary>
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
