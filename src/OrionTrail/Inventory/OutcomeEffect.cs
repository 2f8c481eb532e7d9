/*
 * Serializable change made up of a target, a stat type and a float value. OutcomeTarget numbers
 * its targets from None 0 to RedShirtSuccess 15, mixing officers, people, the ship and reward with
 * result tiers.
 */
using System;

namespace LanleVan.OrionTrail.Inventory
{
    [Serializable]
    public struct OutcomeEffect
    {
        public OutcomeTarget outcomeTarget;
        public StatType outcomeStatType;
        public float value;
    }

    public enum OutcomeTarget
    {
        None = 0,
        Officer1 = 1,
        Officer2 = 2,
        Officer3 = 3,
        AwayMissionOfficer = 4,
        Captain = 5,
        RandomOfficer = 6,
        AllOfficers = 7,
        AllPeople = 8,
        Ship = 9,
        Reward = 10,
        CritFail = 11,
        Fail = 12,
        Success = 13,
        CritSuccess = 14,
        RedShirtSuccess = 15,
    }
}
