/*
 * Data for one flashed outcome display: target, stat and value, two sprites, direction and sign
 * flags, a delay, and start and end offsets.
 */
using LanleVan.OrionTrail.Inventory;
using UnityEngine;

namespace LanleVan.OrionTrail.UI
{
    public struct FlashOutcomeResult
    {
        public OutcomeTarget target;
        public StatType stat;
        public int value;
        public Sprite statIcon;
        public Sprite portraitIcon;
        public bool toLeft;
        public bool positive;
        public float delay;
        public Vector3 startingOffset;
        public Vector3 endingOffset;
    }
}
