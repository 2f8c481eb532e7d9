/*
 * Serializable description of one equipment effect: an action kind, the stat it targets, a value,
 * a secondary stat and an outcome target. EquipFunction lists the actions with explicit numbers,
 * None being zero.
 */
using System;

namespace LanleVan.OrionTrail.Inventory
{
    [Serializable]
    public struct EquipEffect
    {
        public EquipFunction action;
        public StatType targetStat;
        public float value;
        public StatType subStat;
        public OutcomeTarget outcomeTarget;
    }

    public enum EquipFunction
    {
        None = 0,
        AddMultipliedValue = 1,
        AddDifferenceOfResourceCap = 2,
        IncreaseCapacity = 3,
        AdjustValue = 4,
        AdjustCap = 5,
        PreventZero = 6,
    }
}
