/*
 * One crew stat: a stat type paired with a clamped integer, with Value reading and writing through
 * that clamp.
 */
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    [System.Serializable]
    public class CrewStats
    {
        public StatType type;
        public LanleVan.OrionTrail.Game.ClampedInt clampedInt;

        public int Value
        {
            get { return clampedInt.Value; }
            set { clampedInt.Value = value; }
        }

        private void Randomize()
        {
            // The int form of Range excludes 5, so one of the first five StatType values is
            // picked.
            type = (StatType)UnityEngine.Random.Range(0,5);
            clampedInt = new LanleVan.OrionTrail.Game.ClampedInt(1,3,1);

            clampedInt.Randomize();
        }

        internal static CrewStats CreateRandom()
        {
            CrewStats cs = new CrewStats();

            cs.Randomize();

            return cs;
        }
    }
}
