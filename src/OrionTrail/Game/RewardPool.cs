/*
 * Draws a random set of inventory rewards from a weighted list. GetRewards first grants every
 * entry marked alwaysGet. It then makes the remaining number of weighted picks, where each entry's
 * chanceValue is its share of the total weight.
 */
using System;
using System.Collections.Generic;
using LanleVan.OrionTrail.Inventory;
using UnityEngine;

namespace LanleVan.OrionTrail.Game
{
    [Serializable]
    public class RewardPool
    {
        public bool utilize;
        public RangeStruct maxRewards;

        [SerializeField]
        private RewardSet[] possilbeRewards = new RewardSet[0];

        [Serializable]
        internal class RewardSet
        {
            public InventoryItem item;
            public bool alwaysGet;
            public bool allowRepeat;
            public int chanceValue = 1;
        }

        public void GetRewards(out List<InventoryItem> rewardedItems, out List<OutcomeEffect> effects)
        {
            rewardedItems = new List<InventoryItem>();
            effects = new List<OutcomeEffect>();

            if (!utilize)
            {
                return;
            }

            // Guaranteed rewards count against this number; if they exceed it, the count drops to
            // zero or below and no random picks happen.
            int numberRewards = maxRewards.RandomInt;
            List<RewardSet> rewardSetList = new List<RewardSet>(possilbeRewards);
            int totalChance = GenerateMaxValue(rewardSetList);

            //Get all guaranteed rewards and remove them after
            for (int i = rewardSetList.Count - 1; i >= 0; --i)
            {
                // The list is walked backwards so RemoveAt does not shift entries not yet visited.
                // A guaranteed entry without allowRepeat leaves the pool, and its weight leaves
                // the total; one with allowRepeat stays and can be drawn again.
                if (rewardSetList[i].alwaysGet)
                {
                    rewardedItems.Add(rewardSetList[i].item);
                    numberRewards -= 1;

                    if (!rewardSetList[i].allowRepeat)
                    {
                        totalChance -= rewardSetList[i].chanceValue;
                        rewardSetList.RemoveAt(i);
                    }
                }
            }

            for (int quantity = numberRewards; quantity > 0; --quantity)
            {
                // Random.Range with int arguments excludes the upper bound, so randomValue lies in
                // 0 to totalChance - 1. The loop finds the entry whose cumulative weight band
                // contains it: with weights 1 and 3, 0 picks the first and 1 to 3 pick the second.
                int randomValue = UnityEngine.Random.Range(0, totalChance);
                int min = 0;

                //Give out random rewards
                for (int i = 0; i < rewardSetList.Count; ++i)
                {
                    if (randomValue < rewardSetList[i].chanceValue + min)
                    {
                        if (rewardSetList[i].item != null)
                            rewardedItems.Add(rewardSetList[i].item);
                        if (!rewardSetList[i].allowRepeat)
                        {
                            // A non-repeating pick is replaced by an empty entry with the same
                            // weight, so the total and the bands stay the same. Later draws
                            // landing there use up a pick but add no item.
                            rewardSetList[i] = new RewardSet
                            {
                                chanceValue = rewardSetList[i].chanceValue,
                                allowRepeat = true
                            };
                        }
                        break;
                    }
                    else
                    {
                        min += rewardSetList[i].chanceValue;
                    }
                }
            }
        }

        /// <summary>
        /// Sums every chanceValue weight; the result is the exclusive upper bound for each draw.
        /// </summary>
        private int GenerateMaxValue(List<RewardSet> rewardSetList)
        {
            int totalChance = 0;
            for (int i = 0; i < rewardSetList.Count; ++i)
            {
                totalChance += rewardSetList[i].chanceValue;
            }

            return totalChance;
        }
    }
}
