/*
 * Stores a two-value range that Unity serializes for the inspector and derives random and summary
 * values from it. The ends may be in either order: RandomFloat interpolates from x to y by a
 * uniform value in [0, 1], while Min and Max sort the ends.
 */
using System;
using UnityEngine;


namespace LanleVan.OrionTrail.Game
{
    [Serializable]
    public struct RangeStruct
    {
        [SerializeField]
        private Vector2 range;

        public RangeStruct(Vector2 range)
        {
            this.range = range;
        }

        public float RandomFloat
        {
            get
            {
                return Mathf.Lerp(range.x, range.y, UnityEngine.Random.value);
            }
        }

        public int RandomInt
        {
            get
            {
                // Mathf.RoundToInt returns the even integer on exact halves, so 2.5 gives 2.
                return Mathf.RoundToInt(RandomFloat);
            }
        }

        public float Average
        {
            get
            {
                return 0.5f * (range.x + range.y);
            }
        }

        public float Min
        {
            get
            {
                return Mathf.Min(range.x, range.y);
            }
        }

        public float Max
        {
            get
            {
                return Mathf.Max(range.x, range.y);
            }
        }
    }
}
