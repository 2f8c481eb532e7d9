using System.Collections.Generic;
using LanleVan.OrionTrail.Game;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory.Data
{
    /// <summary>
    /// What a rolled choice leads to: its text, its effects, its rewards and, as its first child, the encounter
    /// step that follows.
    /// </summary>
    public class OTEncounterOutcome : InventoryItem
    {
        public OTEncounterOutcomeType outcomeType = OTEncounterOutcomeType.Success;

        [SerializeField]
        private List<OutcomeEffect> outcomeEffects = new List<OutcomeEffect>();

        public RewardPool rewardPool = new RewardPool();

        [Tooltip("The Steam achievement this outcome unlocks, if any.")]
        public string steamAchievementID;

        public IEnumerable<OutcomeEffect> OutcomeEffects
        {
            get { return outcomeEffects; }
        }

        public bool HasBranch
        {
            get { return Children != null && Children.Length > 0 && Children[0] != null; }
        }
    }
}
