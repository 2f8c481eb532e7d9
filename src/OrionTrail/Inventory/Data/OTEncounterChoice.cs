using LanleVan.Vignette.Graph;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory.Data
{
    /// <summary>
    /// A choice of an encounter. Its children are the outcomes, one per outcome type that can be rolled.
    /// </summary>
    public class OTEncounterChoice : VignetteNode
    {
        public string buttonText;
        [Multiline]
        public string description;

        [Tooltip("The skill that the roll uses; NONE or Cancel means no roll.")]
        public StatType type = StatType.NONE;

        [Tooltip("The button slot (0-2) this choice always takes when there are more than three; -1 for none.")]
        public int forcedIndex = -1;

        [Tooltip("The ship resource the choice needs, and how much of it.")]
        public StatType resourceIcon = StatType.NONE;
        public int requiredResourceAmount;
        public StatType resourceGained = StatType.NONE;

        public override OutputRule OutputRule
        {
            get { return OutputRule.Variable(); }
        }

        /// <summary>
        /// The outcome for a rolled type. A critical result falls back on the plain one, a redshirt's success on a
        /// success, and any type on the first outcome.
        /// </summary>
        public OTEncounterOutcome GetOutcome(OTEncounterOutcomeType outcomeType)
        {
            OTEncounterOutcome outcome = Find(outcomeType);
            if (outcome == null && (outcomeType == OTEncounterOutcomeType.CriticalSuccess || outcomeType == OTEncounterOutcomeType.AwayMissionRedShirtSuccess))
            {
                outcome = Find(OTEncounterOutcomeType.Success);
            }
            if (outcome == null && outcomeType == OTEncounterOutcomeType.CriticalFailure)
            {
                outcome = Find(OTEncounterOutcomeType.Failure);
            }
            return outcome ?? Find(null);
        }

        private OTEncounterOutcome Find(OTEncounterOutcomeType? outcomeType)
        {
            foreach (VignetteNode child in Children)
            {
                OTEncounterOutcome outcome = child as OTEncounterOutcome;
                if (outcome != null && (outcomeType == null || outcome.outcomeType == outcomeType.Value))
                {
                    return outcome;
                }
            }
            return null;
        }

        public int IndexOfOutcome(OTEncounterOutcome outcome)
        {
            int index = 0;
            foreach (VignetteNode child in Children)
            {
                if (child == outcome)
                {
                    return index;
                }
                if (child is OTEncounterOutcome)
                {
                    index++;
                }
            }
            return 0;
        }
    }
}
