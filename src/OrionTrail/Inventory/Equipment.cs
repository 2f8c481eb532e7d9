using System.Collections.Generic;
using LanleVan.OrionTrail.Game;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// An item whose effects change the crew's stats (effects with no outcome target), the rewards of an outcome
    /// for their outcome target, or save their target from an outcome, which uses the item up.
    /// </summary>
    public class Equipment : InventoryItem
    {
        [Multiline]
        public string ruleDescription;

        [SerializeField]
        private List<EquipEffect> effects = new List<EquipEffect>();

        private static readonly Dictionary<EquipFunction, EquipmentAttributeAction> AttributeActions = new Dictionary<EquipFunction, EquipmentAttributeAction>
        {
            { EquipFunction.AdjustValue, AdjustValue },
            { EquipFunction.AdjustCap, AdjustCap },
            { EquipFunction.IncreaseCapacity, IncreaseCapacity },
            { EquipFunction.AddMultipliedValue, AddMultipliedValue },
            { EquipFunction.AddDifferenceOfResourceCap, AddDifferenceOfResourceCap },
        };

        private static readonly Dictionary<EquipFunction, EquipmentOutcomeEffectAction> OutcomeActions = new Dictionary<EquipFunction, EquipmentOutcomeEffectAction>
        {
            { EquipFunction.AdjustValue, AdjustRewardValue },
            { EquipFunction.AddMultipliedValue, AddMultipliedRewardValue },
        };

        private static readonly Dictionary<EquipFunction, EquipmentMitigationAction> MitigationActions = new Dictionary<EquipFunction, EquipmentMitigationAction>
        {
            { EquipFunction.PreventZero, PreventZero },
        };

        public void ModifyAttributes(Dictionary<StatType, ClampedInt> statDictionary)
        {
            EquipmentAttributeAction action;
            foreach (EquipEffect effect in effects)
            {
                if (effect.outcomeTarget == OutcomeTarget.None && AttributeActions.TryGetValue(effect.action, out action))
                {
                    action(effect, statDictionary);
                }
            }
        }

        public void ModifyReward(List<OutcomeEffect> outcomeList)
        {
            EquipmentOutcomeEffectAction action;
            foreach (EquipEffect effect in effects)
            {
                if (effect.outcomeTarget != OutcomeTarget.None && OutcomeActions.TryGetValue(effect.action, out action))
                {
                    action(effect, outcomeList);
                }
            }
        }

        /// <returns>True when the item was used up.</returns>
        public bool TestMitigation(Dictionary<OutcomeTarget, Dictionary<StatType, int>> results)
        {
            bool usedUp = false;
            EquipmentMitigationAction action;
            foreach (EquipEffect effect in effects)
            {
                if (MitigationActions.TryGetValue(effect.action, out action) && action(effect, results))
                {
                    usedUp = true;
                }
            }
            return usedUp;
        }

        #region Attribute actions

        private static void Change(Dictionary<StatType, ClampedInt> stats, StatType stat, System.Func<ClampedInt, ClampedInt> change)
        {
            if (stats.ContainsKey(stat))
            {
                stats[stat] = change(stats[stat]);
            }
        }

        // targetStat += value
        private static void AdjustValue(EquipEffect effect, Dictionary<StatType, ClampedInt> stats)
        {
            Change(stats, effect.targetStat, s => { s.Value += Mathf.RoundToInt(effect.value); return s; });
        }

        // targetStat's maximum += value
        private static void AdjustCap(EquipEffect effect, Dictionary<StatType, ClampedInt> stats)
        {
            Change(stats, effect.targetStat, s => { s.Max += Mathf.RoundToInt(effect.value); return s; });
        }

        // targetStat's maximum += value, and the new room comes filled
        private static void IncreaseCapacity(EquipEffect effect, Dictionary<StatType, ClampedInt> stats)
        {
            Change(stats, effect.targetStat, s => { int amount = Mathf.RoundToInt(effect.value); s.Max += amount; s.Value += amount; return s; });
        }

        // targetStat += value × subStat
        private static void AddMultipliedValue(EquipEffect effect, Dictionary<StatType, ClampedInt> stats)
        {
            if (!stats.ContainsKey(effect.subStat))
            {
                return;
            }
            int amount = Mathf.RoundToInt(effect.value * stats[effect.subStat].Value);
            Change(stats, effect.targetStat, s => { s.Value += amount; return s; });
        }

        // targetStat += value × what subStat lacks of its maximum
        private static void AddDifferenceOfResourceCap(EquipEffect effect, Dictionary<StatType, ClampedInt> stats)
        {
            if (!stats.ContainsKey(effect.subStat))
            {
                return;
            }
            ClampedInt resource = stats[effect.subStat];
            int amount = Mathf.RoundToInt(effect.value * (resource.Max - resource.Value));
            Change(stats, effect.targetStat, s => { s.Value += amount; return s; });
        }

        #endregion

        #region Reward actions

        // The target's reward in targetStat += value
        private static void AdjustRewardValue(EquipEffect effect, List<OutcomeEffect> outcomes)
        {
            for (int i = 0; i < outcomes.Count; i++)
            {
                OutcomeEffect outcome = outcomes[i];
                if (outcome.outcomeTarget == effect.outcomeTarget && outcome.outcomeStatType == effect.targetStat)
                {
                    outcome.value += effect.value;
                    outcomes[i] = outcome;
                }
            }
        }

        // The target's reward in targetStat += value × that reward
        private static void AddMultipliedRewardValue(EquipEffect effect, List<OutcomeEffect> outcomes)
        {
            for (int i = 0; i < outcomes.Count; i++)
            {
                OutcomeEffect outcome = outcomes[i];
                if (outcome.outcomeTarget == effect.outcomeTarget && outcome.outcomeStatType == effect.targetStat)
                {
                    outcome.value += effect.value * outcome.value;
                    outcomes[i] = outcome;
                }
            }
        }

        #endregion

        #region Mitigation actions

        // An outcome that took the target's targetStat to 0 or below leaves it at 1 instead.
        private static bool PreventZero(EquipEffect effect, Dictionary<OutcomeTarget, Dictionary<StatType, int>> results)
        {
            Dictionary<StatType, int> changes;
            int change;
            if (!results.TryGetValue(effect.outcomeTarget, out changes) || !changes.TryGetValue(effect.targetStat, out change) || change >= 0)
            {
                return false;
            }
            StatItem target = effect.outcomeTarget == OutcomeTarget.Ship
                ? PlayerManager.Instance.CurrentShip
                : PlayerManager.Instance.GetOfficer(effect.outcomeTarget);
            if (target == null || target[effect.targetStat] > 0)
            {
                return false;
            }
            int saved = 1 - target[effect.targetStat];
            target[effect.targetStat] = 1;
            changes[effect.targetStat] = change + saved;
            return true;
        }

        #endregion
    }
}
