/*
 * Stat kinds numbered from Attack 0 through Cancel 12, with TOTAL set apart at 1000.
 */
using System;

namespace LanleVan.OrionTrail.Inventory
{
    [Serializable]
    public enum StatType
    {
        Attack = 0,
        Tactics,
        Diplomacy,
        Bravado,
        Science,
        /// <summary>
        /// NONE is 5, not zero, so a default StatType value is Attack.
        /// </summary>
        NONE,
        Food,
        Hull,
        Crew,
        Fuel,
        Mystery,
        Health,
        Cancel,
        TOTAL = 1000,
    }

}
