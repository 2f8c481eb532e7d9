using System;
using System.Collections.Generic;
using LanleVan.OrionTrail.Game;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// An item with stats: a ship's resources, an officer's skills and health. Each stat stays between 0 and its
    /// authored maximum (none when the maximum is 0); a stat the item lacks reads as 0.
    /// </summary>
    public class StatItem : InventoryItem
    {
        [Serializable]
        public struct StatValue
        {
            public StatType stat;
            public int value;
            [Tooltip("0 means no maximum.")]
            public int max;
        }

        [SerializeField]
        private List<StatValue> stats = new List<StatValue>();

        [NonSerialized]
        private Dictionary<StatType, ClampedInt> _current;

        private Dictionary<StatType, ClampedInt> Current
        {
            get
            {
                if (_current == null)
                {
                    Reset();
                }
                return _current;
            }
        }

        public int this[StatType stat]
        {
            get
            {
                ClampedInt value;
                return Current.TryGetValue(stat, out value) ? value.Value : 0;
            }
            set
            {
                ClampedInt current;
                if (!Current.TryGetValue(stat, out current))
                {
                    current = new ClampedInt(0, int.MaxValue, 0);
                }
                current.Value = value;
                Current[stat] = current;
            }
        }

        public void AdjustStatValue(StatType stat, int amount)
        {
            this[stat] += amount;
        }

        /// <summary>
        /// Puts every stat back to its authored value.
        /// </summary>
        public void Reset()
        {
            _current = new Dictionary<StatType, ClampedInt>();
            foreach (StatValue authored in stats)
            {
                _current[authored.stat] = new ClampedInt(0, authored.max > 0 ? authored.max : int.MaxValue, authored.value);
            }
        }
    }
}
