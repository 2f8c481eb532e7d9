using System.Collections.Generic;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SO;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// Turns an outcome's effects into the changes to apply to each target, scaled by the dice's gain and loss
    /// multipliers, and shows them: a line each, and a result line (icon, sign and amount) for each change.
    /// </summary>
    public class EncounterEffectsUI : MonoBehaviour
    {
        public Text effectsText;
        public EncounterResultUIEffectSet[] effectSets = new EncounterResultUIEffectSet[6];
        public CanvasGroup group;

        public Dictionary<OutcomeTarget, Dictionary<StatType, int>> ParseAndSetImages(List<OutcomeEffect> effects, List<InventoryItem> rewardedItems, OTSettings.DiceDefinition dice)
        {
            Dictionary<OutcomeTarget, Dictionary<StatType, int>> result = new Dictionary<OutcomeTarget, Dictionary<StatType, int>>();
            foreach (OutcomeEffect effect in effects)
            {
                int amount = Mathf.RoundToInt(effect.value * Multiplier(effect.outcomeStatType, effect.value >= 0f, dice));
                if (amount == 0)
                {
                    continue;
                }
                foreach (OutcomeTarget target in Expand(effect.outcomeTarget))
                {
                    Dictionary<StatType, int> changes;
                    if (!result.TryGetValue(target, out changes))
                    {
                        changes = new Dictionary<StatType, int>();
                        result[target] = changes;
                    }
                    int current;
                    changes.TryGetValue(effect.outcomeStatType, out current);
                    changes[effect.outcomeStatType] = current + amount;
                }
            }

            List<string> lines = new List<string>();
            int shown = 0;
            foreach (KeyValuePair<OutcomeTarget, Dictionary<StatType, int>> target in result)
            {
                foreach (KeyValuePair<StatType, int> change in target.Value)
                {
                    lines.Add(target.Key + " " + change.Key + " " + (change.Value > 0 ? "+" : string.Empty) + change.Value);
                    if (shown < effectSets.Length)
                    {
                        effectSets[shown++].SetInfo(change.Key, change.Value);
                    }
                }
            }
            while (shown < effectSets.Length)
            {
                effectSets[shown++].Hide();
            }
            foreach (InventoryItem item in rewardedItems)
            {
                lines.Add("+ " + item.Name);
            }
            effectsText.text = string.Join("\n", lines.ToArray());
            TransitionManager.FadeInCanvasGroup(group, 0f, 0.25f, this, EncounterUI.REWARD_FADE_IN_COMPLETE);
            return result;
        }

        /// <summary>
        /// The targets an effect reaches: a random officer, every officer, or everybody become the people they stand for.
        /// </summary>
        private static List<OutcomeTarget> Expand(OutcomeTarget target)
        {
            List<OutcomeTarget> targets = new List<OutcomeTarget>();
            int officers = PlayerManager.InstanceExists && PlayerManager.Instance.CurrentOfficers != null ? PlayerManager.Instance.CurrentOfficers.Count : 0;
            switch (target)
            {
                case OutcomeTarget.RandomOfficer:
                    if (officers > 0)
                    {
                        targets.Add(OutcomeTarget.Officer1 + Random.Range(0, officers));
                    }
                    break;
                case OutcomeTarget.AllPeople:
                    targets.Add(OutcomeTarget.Captain);
                    goto case OutcomeTarget.AllOfficers;
                case OutcomeTarget.AllOfficers:
                    for (int i = 0; i < officers; i++)
                    {
                        targets.Add(OutcomeTarget.Officer1 + i);
                    }
                    break;
                default:
                    targets.Add(target);
                    break;
            }
            return targets;
        }

        private static float Multiplier(StatType stat, bool gain, OTSettings.DiceDefinition dice)
        {
            float multiplier;
            switch (stat)
            {
                case StatType.Food: multiplier = gain ? dice.foodGainMultiplier : dice.foodLossMultiplier; break;
                case StatType.Crew: multiplier = gain ? dice.crewGainMultiplier : dice.crewLossMultiplier; break;
                case StatType.Fuel: multiplier = gain ? dice.fuelGainMultiplier : dice.fuelLossMultiplier; break;
                case StatType.Hull: multiplier = gain ? dice.hullGainMultiplier : dice.hullLossMultiplier; break;
                case StatType.Health: return 1f;
                default: multiplier = gain ? dice.statGainMultiplier : dice.statLossMultiplier; break;
            }
            return multiplier > 0f ? multiplier : 1f;
        }
    }
}
