using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LanleVan.Framework.Managers;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.SO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    public class GameDataTests : IDisposable
    {
        public GameDataTests()
        {
            Player.Reset();
            UnityEngine.Random.InitState(7);
            GameObject managers = new GameObject("_managers");
            GlobalManager.Register<InventoryManager>(managers);
            GlobalManager.Register<PlayerManager>(managers);
        }

        public void Dispose()
        {
            GlobalManager.ShutdownAll();
        }

        static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static Equipment Item(params EquipEffect[] effects)
        {
            Equipment equipment = ScriptableObject.CreateInstance<Equipment>();
            SetField(equipment, "effects", effects.ToList());
            return equipment;
        }

        [Fact]
        public void EquipmentChangesStatsAsItsFunctionsSay()
        {
            Dictionary<StatType, ClampedInt> stats = new Dictionary<StatType, ClampedInt>
            {
                { StatType.Attack, new ClampedInt(0, 999, 2) },
                { StatType.Fuel, new ClampedInt(0, 10, 4) },
                { StatType.Hull, new ClampedInt(0, 10, 7) },
            };
            Item(new EquipEffect { action = EquipFunction.AdjustValue, targetStat = StatType.Attack, value = 1 },
                 new EquipEffect { action = EquipFunction.IncreaseCapacity, targetStat = StatType.Fuel, value = 5 },
                 new EquipEffect { action = EquipFunction.AdjustCap, targetStat = StatType.Hull, value = -2 },
                 new EquipEffect { action = EquipFunction.AddDifferenceOfResourceCap, targetStat = StatType.Attack, subStat = StatType.Fuel, value = 1 },
                 new EquipEffect { action = EquipFunction.AddMultipliedValue, targetStat = StatType.Attack, subStat = StatType.Hull, value = 0.5f })
                .ModifyAttributes(stats);

            Assert.Equal(15, stats[StatType.Fuel].Max);
            Assert.Equal(9, stats[StatType.Fuel].Value);
            Assert.Equal(8, stats[StatType.Hull].Max);
            Assert.Equal(2 + 1 + 6 + 4, stats[StatType.Attack].Value);

            List<OutcomeEffect> rewards = new List<OutcomeEffect>
            {
                new OutcomeEffect { outcomeTarget = OutcomeTarget.Ship, outcomeStatType = StatType.Food, value = 2 },
                new OutcomeEffect { outcomeTarget = OutcomeTarget.Captain, outcomeStatType = StatType.Food, value = 2 },
            };
            Item(new EquipEffect { action = EquipFunction.AdjustValue, targetStat = StatType.Food, value = 1, outcomeTarget = OutcomeTarget.Ship }).ModifyReward(rewards);
            Assert.Equal(new[] { 3f, 2f }, rewards.Select(r => r.value));
        }

        [Fact]
        public void PreventZeroSavesTheShipOnceAndIsUsedUp()
        {
            Equipment patch = Item(new EquipEffect { action = EquipFunction.PreventZero, targetStat = StatType.Hull, outcomeTarget = OutcomeTarget.Ship });
            StatItem ship = PlayerManager.Instance.CurrentShip;
            ship[StatType.Hull] = 0;
            Dictionary<OutcomeTarget, Dictionary<StatType, int>> results = new Dictionary<OutcomeTarget, Dictionary<StatType, int>>
            {
                { OutcomeTarget.Ship, new Dictionary<StatType, int> { { StatType.Hull, -3 } } }
            };

            Assert.True(patch.TestMitigation(results));
            Assert.Equal(1, ship[StatType.Hull]);
            Assert.Equal(-2, results[OutcomeTarget.Ship][StatType.Hull]);
            Assert.False(patch.TestMitigation(results));
        }

        [Fact]
        public void AStatItemClampsToItsRangeAndResets()
        {
            StatItem ship = InventoryManager.Instance.Ships.GetItem(0);
            int fuel = ship[StatType.Fuel];

            ship[StatType.Fuel] = 999;
            Assert.Equal(30, ship[StatType.Fuel]);
            ship.AdjustStatValue(StatType.Fuel, -100);
            Assert.Equal(0, ship[StatType.Fuel]);
            Assert.Equal(0, ship[StatType.Attack]);

            ship.Reset();
            Assert.Equal(12, ship[StatType.Fuel]);
            Assert.Equal(12, fuel);
        }

        [Fact]
        public void AnOutcomeListFollowsItsDiceDefinition()
        {
            List<OTEncounterOutcomeType> hard = OTSettings.GetOutcomeList("Hard");
            List<OTEncounterOutcomeType> unknown = OTSettings.GetOutcomeList("Loaded");

            Assert.Equal(16, hard.Count);
            Assert.Equal(hard.OrderBy(o => o == OTEncounterOutcomeType.CriticalFailure ? 0 : o == OTEncounterOutcomeType.Failure ? 1 : o == OTEncounterOutcomeType.Success ? 2 : 3), hard);
            Assert.Equal(OTSettings.GetOutcomeList("Normal"), unknown);
        }

        [Fact]
        public void StatsUpdateWhileNoCaptainIsSet()
        {
            PlayerManager.Instance.SetCurrentCaptain(null);

            Assert.Equal(PlayerManager.Instance.Fuel, PlayerManager.Instance.GetCurrentValue(StatType.Fuel));
        }

        [Fact]
        public void TheRewardPoolPicksByWeight()
        {
            RewardPool pool = new RewardPool { utilize = true, maxRewards = new RangeStruct(new Vector2(1, 1)) };
            Type setType = typeof(RewardPool).GetNestedType("RewardSet", BindingFlags.NonPublic);
            Array sets = Array.CreateInstance(setType, 2);
            InventoryItem common = ScriptableObject.CreateInstance<Equipment>(), rare = ScriptableObject.CreateInstance<Equipment>();
            foreach (var pair in new[] { Tuple.Create(0, common, 3), Tuple.Create(1, rare, 1) })
            {
                object set = Activator.CreateInstance(setType, true);
                SetField(set, "item", pair.Item2);
                SetField(set, "chanceValue", pair.Item3);
                sets.SetValue(set, pair.Item1);
            }
            SetField(pool, "possilbeRewards", sets);

            int commons = 0, rares = 0;
            for (int i = 0; i < 4000; i++)
            {
                List<InventoryItem> items;
                List<OutcomeEffect> effects;
                pool.GetRewards(out items, out effects);
                Assert.Single(items);
                if (items[0] == common) commons++; else rares++;
            }
            Assert.InRange(commons / (float)rares, 2.6f, 3.4f);
        }

        [Fact]
        public void MasterListsAreCopiesAndRandomizationDecidesDraws()
        {
            List<Officer> captains = InventoryManager.Instance.Captains.GetNewMasterList(false);
            captains.Clear();
            List<Officer> again = InventoryManager.Instance.Captains.GetNewMasterList(false);
            Assert.True(again.Count >= 3);

            again[0].randomization = InventoryItem.InventoryRandomization.Force;
            again[1].randomization = InventoryItem.InventoryRandomization.Hide;
            try
            {
                for (int i = 0; i < 20; i++)
                {
                    List<Officer> draw = EncounterManager.GetRandomList(2, InventoryManager.Instance.Captains);
                    Assert.Contains(again[0], draw);
                    Assert.DoesNotContain(again[1], draw);
                }
            }
            finally
            {
                again[0].randomization = again[1].randomization = InventoryItem.InventoryRandomization.None;
            }
        }

        [Fact]
        public void TheInventoriesLoadTheShippedData()
        {
            InventoryManager inventory = InventoryManager.Instance;
            List<OTEncounter> planets = inventory.PlanetEncounters.GetNewMasterList(false);
            int fuelIndex = 0;

            Assert.True(inventory.Captains.GetNewMasterList(false).Count >= 3);
            Assert.True(inventory.Officers.GetNewMasterList(false).Count >= 9);
            Assert.Contains(inventory.Captains.GetNewMasterList(false), c => c.equipment.Count > 0);
            Assert.Contains(planets, e => e.IsSkillCheck);
            Assert.Contains(planets, e => e.IsTradePost);
            Assert.Contains(planets, e => e.IsAwayMission);
            Assert.Contains(planets, e => e.IsGraveStone);
            Assert.NotNull(inventory.EncounterEvents.GetFuelEncounter(ref fuelIndex));
            Assert.True(inventory.RedShirt.names.Distinct().Count() >= 8);
            Assert.Equal(Enumerable.Range(0, 7), Resources.LoadAll<OTMission>("Missions").Select(m => m.Rank).OrderBy(r => r));
        }
    }
}
