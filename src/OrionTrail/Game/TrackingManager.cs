using System.Collections.Generic;
using LanleVan.Framework.Managers;
using LanleVan.Gameplay.OrionTrail.Steam;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.Inventory.RedShirtSet;
using LanleVan.OrionTrail.SaveLoad;
using Steamworks;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.Game
{
    /// <summary>
    /// Counts what happens in a run for the game over screen, and reports stats and achievements to Steam.
    /// </summary>
    public class TrackingManager : BaseSingletonManager<TrackingManager>
    {
        private static readonly StatType[] Resources = { StatType.Food, StatType.Crew, StatType.Fuel, StatType.Hull };

        private static readonly Dictionary<StatType, string> ChosenStatNames = new Dictionary<StatType, string>
        {
            { StatType.Attack, SteamStatAPINames.ATK_CHOSEN },
            { StatType.Tactics, SteamStatAPINames.TAC_CHOSEN },
            { StatType.Diplomacy, SteamStatAPINames.DIP_CHOSEN },
            { StatType.Science, SteamStatAPINames.SCI_CHOSEN },
            { StatType.Bravado, SteamStatAPINames.BRA_CHOSEN },
        };

        private static readonly Dictionary<StatType, string> GainedStatNames = new Dictionary<StatType, string>
        {
            { StatType.Food, SteamStatAPINames.GAINED_FOOD },
            { StatType.Crew, SteamStatAPINames.GAINED_CREW },
            { StatType.Fuel, SteamStatAPINames.GAINED_FUEL },
            { StatType.Hull, SteamStatAPINames.GAINED_HULL },
        };

        private int _awayMissions;
        private int _planetEncounters;
        private int _spaceEncounters;
        private int _battleWins;
        private int _graves;
        private int _officerDeaths;
        private int _missionsCompleted;
        private readonly List<KeyValuePair<StatType, OTEncounterOutcomeType>> _outcomes = new List<KeyValuePair<StatType, OTEncounterOutcomeType>>();
        private readonly Dictionary<StatType, int> _gained = new Dictionary<StatType, int>();
        private readonly Dictionary<StatType, int> _lost = new Dictionary<StatType, int>();
        private readonly List<GraveStoneMessage> _redShirtDeaths = new List<GraveStoneMessage>();

        public override void Initialize()
        {
            base.Initialize();
            IsReady = true;
        }

        private static TrackingManager Tracker
        {
            get { return Instance; }
        }

        #region Steam

        private static void AddToSteamStat(string statName, int amount)
        {
            int value;
            SteamUserStats.GetStat(statName, out value);
            SteamUserStats.SetStat(statName, value + amount);
            SteamUserStats.StoreStats();
        }

        private static void SetSteamStatMax(string statName, int value)
        {
            int current;
            if (!SteamUserStats.GetStat(statName, out current) || value > current)
            {
                SteamUserStats.SetStat(statName, value);
                SteamUserStats.StoreStats();
            }
        }

        public static void TestSteamAchievement(string achievementID)
        {
            if (string.IsNullOrEmpty(achievementID))
            {
                return;
            }
            SteamUserStats.SetAchievement(achievementID);
            SteamUserStats.StoreStats();
        }

        #endregion

        #region Tracking

        public static void TrackEncounter(bool randomEvent, bool awayMission)
        {
            if (randomEvent)
            {
                Tracker._spaceEncounters++;
                AddToSteamStat(SteamStatAPINames.EVENTS_EXPERIENCED, 1);
            }
            else
            {
                Tracker._planetEncounters++;
                AddToSteamStat(SteamStatAPINames.DESTINATION_VISITED, 1);
            }
        }

        public static void TrackAwayMissions()
        {
            Tracker._awayMissions++;
            AddToSteamStat(SteamStatAPINames.AWAY_MISSIONS_VISITED, 1);
        }

        public static void TrackGravestoneVisit()
        {
            Tracker._graves++;
            AddToSteamStat(SteamStatAPINames.GRAVESTONES, 1);
        }

        public static void TrackMissionsCompleted()
        {
            Tracker._missionsCompleted++;
            AddToSteamStat(SteamStatAPINames.VICTORIES, 1);
        }

        public static void TrackOutcome(StatType stat, OTEncounterOutcomeType outcome)
        {
            Tracker._outcomes.Add(new KeyValuePair<StatType, OTEncounterOutcomeType>(stat, outcome));
            string statName;
            if (ChosenStatNames.TryGetValue(stat, out statName))
            {
                AddToSteamStat(statName, 1);
                if (stat == StatType.Attack && (outcome == OTEncounterOutcomeType.Success || outcome == OTEncounterOutcomeType.CriticalSuccess))
                {
                    Tracker._battleWins++;
                }
            }
            if (PlayerManager.InstanceExists && PlayerManager.Instance.CurrentCaptain != null)
            {
                SetSteamStatMax(SteamStatAPINames.MAX_STAT_SINGLE, PlayerManager.Instance.GetMaxMemberStat());
            }
        }

        /// <summary>
        /// Adds up the ship's resources gained and lost in an outcome.
        /// </summary>
        public static void TrackResourceInfo(bool whileTraveling, Dictionary<OutcomeTarget, Dictionary<StatType, int>> outcome, string causeOfDeath)
        {
            Dictionary<StatType, int> shipChanges;
            if (!outcome.TryGetValue(OutcomeTarget.Ship, out shipChanges))
            {
                return;
            }
            foreach (KeyValuePair<StatType, int> change in shipChanges)
            {
                Dictionary<StatType, int> totals = change.Value > 0 ? Tracker._gained : Tracker._lost;
                int total;
                totals.TryGetValue(change.Key, out total);
                totals[change.Key] = total + System.Math.Abs(change.Value);
                string statName;
                if (change.Value > 0 && GainedStatNames.TryGetValue(change.Key, out statName))
                {
                    AddToSteamStat(statName, 1);
                }
            }
        }

        public static void TrackSingleRedShirtDeath(RedShirt redShirt, string causeOfDeath)
        {
            Tracker._redShirtDeaths.Add(new GraveStoneMessage { name = redShirt.name, message = causeOfDeath });
            AddToSteamStat(SteamStatAPINames.DEADSHIRTS, 1);
        }

        /// <summary>
        /// Counts an officer's death and leaves their gravestone for the runs to come.
        /// </summary>
        public static void TrackOfficerDeath(bool isCaptain, string officerName, string causeOfDeath, bool showGravestone)
        {
            Tracker._officerDeaths++;
            if (!string.IsNullOrEmpty(officerName))
            {
                SaveLoadManager.AddGravestone(new GraveStoneMessage { name = officerName, message = causeOfDeath });
            }
        }

        #endregion

        #region Game over screen

        public static void GetTotalEventInfo(out int awayMissions, out int encounters, out int spaceEncounters, out int battleWins, out int graves)
        {
            awayMissions = Tracker._awayMissions;
            encounters = Tracker._planetEncounters;
            spaceEncounters = Tracker._spaceEncounters;
            battleWins = Tracker._battleWins;
            graves = Tracker._graves;
        }

        /// <summary>
        /// Writes the run's totals into the texts: the resources gained, then those lost (food, crew, fuel, hull),
        /// then the redshirts and officers lost. Gives the last two outcomes rolled and the last two skills chosen.
        /// </summary>
        public static void SetConclusionScreenText(List<Text> texts, out OTEncounterOutcomeType mainOutcome, out OTEncounterOutcomeType secondOutcome, out StatType mainChoice, out StatType secondChoice)
        {
            List<int> values = new List<int>();
            foreach (StatType resource in Resources)
            {
                values.Add(Tracker._gained.ContainsKey(resource) ? Tracker._gained[resource] : 0);
            }
            foreach (StatType resource in Resources)
            {
                values.Add(Tracker._lost.ContainsKey(resource) ? Tracker._lost[resource] : 0);
            }
            values.Add(Tracker._redShirtDeaths.Count);
            values.Add(Tracker._officerDeaths);
            for (int i = 0; i < texts.Count && i < values.Count; i++)
            {
                texts[i].text = values[i].ToString();
            }

            List<KeyValuePair<StatType, OTEncounterOutcomeType>> outcomes = Tracker._outcomes;
            int count = outcomes.Count;
            mainOutcome = count > 0 ? outcomes[count - 1].Value : OTEncounterOutcomeType.None;
            secondOutcome = count > 1 ? outcomes[count - 2].Value : mainOutcome;
            List<StatType> choices = outcomes.ConvertAll(o => o.Key).FindAll(ChosenStatNames.ContainsKey);
            mainChoice = choices.Count > 0 ? choices[choices.Count - 1] : StatType.NONE;
            secondChoice = choices.Count > 1 ? choices[choices.Count - 2] : mainChoice;
        }

        public static List<GraveStoneMessage> GetRedShirtDeaths()
        {
            return new List<GraveStoneMessage>(Tracker._redShirtDeaths);
        }

        #endregion
    }
}
