/*
 * Holds the player's party as a singleton: a captain, a list of lineup officers, the current ship
 * and a list of equipment. It also keeps two stat tables derived from them. The gross table is the
 * plain sum of captain, ship and officer values for each stat. The net table is a fresh copy of
 * the gross table with each piece of equipment applied in list order. Adding or removing officers,
 * setting the captain and changing ship stats each end in UpdateNetStats, which rebuilds both
 * tables and sends messenger updates for fuel, crew and hull. Initialize must run first, since it
 * creates the officer list, the stat tables and the equipment list, and picks the starting ship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.OrionTrail.Inventory;
using UnityEngine;
using UnityEngine.UI;


namespace LanleVan.OrionTrail.Game
{
    public class PlayerManager : BaseSingletonManager<PlayerManager>
    {
        /// <summary>
        /// Initialize reads only the five attribute caps from here; the Health entry it builds uses
        /// its own literal values.
        /// </summary>
        public static Dictionary<StatType, int> StatCapDictionary = new Dictionary<StatType, int>
        {
            {StatType.Attack, 999 },
            {StatType.Tactics, 999 },
            {StatType.Diplomacy, 999 },
            {StatType.Bravado, 999 },
            {StatType.Science, 999 },
            {StatType.Health, 3 },
        };
        /// <summary>
        /// Sum of captain, ship and officer values for each stat, rebuilt from scratch by
        /// UpdateGrossStats.
        /// </summary>
        private Dictionary<StatType, ClampedInt> _grossStatDictionary;
        /// <summary>
        /// Gross table plus equipment effects; replaced with a new dictionary on every
        /// UpdateNetStats and read by GetCurrentValue and GetNetContribution.
        /// </summary>
        private Dictionary<StatType, ClampedInt> _netStatDictionary;

        public Officer CurrentCaptain { get; private set; }
        public StatItem CurrentShip { get; private set; }
        public List<Officer> CurrentOfficers { get; private set; }
        public List<Equipment> CurrentEquipment { get; private set; }

        public override void Initialize()
        {
            base.Initialize();

            CurrentOfficers = new List<Officer>();

            // Attributes start at zero with caps from StatCapDictionary; Health gets its own fixed
            // bounds and starting value.
            _grossStatDictionary = new Dictionary<StatType, ClampedInt>
            {
                { StatType.Attack, new ClampedInt(0, StatCapDictionary[StatType.Attack], 0) },
                { StatType.Tactics, new ClampedInt(0, StatCapDictionary[StatType.Tactics], 0) },
                { StatType.Diplomacy, new ClampedInt(0, StatCapDictionary[StatType.Diplomacy], 0) },
                { StatType.Bravado, new ClampedInt(0, StatCapDictionary[StatType.Bravado], 0) },
                { StatType.Science, new ClampedInt(0, StatCapDictionary[StatType.Science], 0) },

                { StatType.Health, new ClampedInt(0, 12, 12) },
            };

            // The four ship stats read below come from this table, and the literal above does not
            // contain them, so they must exist after this call or the lookups throw
            // KeyNotFoundException.
            SO.OTSettings.AddDefaultsToDictionary(ref _grossStatDictionary);

            // Ship slot 0 of the inventory becomes the starting ship, and its Food, Fuel, Crew and
            // Hull are seeded from the table's starting values.
            CurrentShip = InventoryManager.Instance.Ships.GetItem(0);
            CurrentShip[StatType.Food] = _grossStatDictionary[StatType.Food].Value;
            CurrentShip[StatType.Fuel] = _grossStatDictionary[StatType.Fuel].Value;
            CurrentShip[StatType.Crew] = _grossStatDictionary[StatType.Crew].Value;
            CurrentShip[StatType.Hull] = _grossStatDictionary[StatType.Hull].Value;
            // Net starts as a copy of the gross entries, so GetCurrentValue has data before the
            // first UpdateNetStats.
            _netStatDictionary = new Dictionary<StatType, ClampedInt>(_grossStatDictionary);

            CurrentEquipment = new List<Equipment>();

            // Set only after every collection exists.
            IsReady = true;
        }

        /// <summary>
        /// Adds the officer to the current list of lineup officers.
        /// </summary>
        public void AddOfficer(Officer officer)
        {
            // Rejects null, the current captain and anyone already in the lineup, so no officer is
            // counted twice in the stat sums.
            if (officer == null || CurrentCaptain == officer || CurrentOfficers.Contains(officer))
            {
                Debug.LogWarning("Officer is not valid or already exists in line-up");
                return;
            }

            // The officer loses the captain flag and is reset before joining. The bridge UI and
            // the stat rebuild come after the Add, so the sums include the new member.
            officer.isCaptainCurrently = false;
            officer.Reset();
            CurrentOfficers.Add(officer);
            UIManager.Instance.Bridge.AssignOfficer(officer);
            UpdateNetStats();
        }

        /// <summary>
        /// Removes an officer from the game.
        /// If the officer is the captain, the player is presented with a game over screen. Otherwise, the officer's portrait is removed.
        /// </summary>
        /// <param name="officer">Officer to remove</param>
        public void RemoveOfficer(Officer officer, string causeOfDeath)
        {
            bool lostCaptain = false;
            bool isCaptain = false;
            // Losing the captain ends the game. The game-over screen gets the custom name, or the
            // base name when none is set, and the static-noise coroutine is started on this
            // manager. CurrentCaptain is not cleared here.
            if (CurrentCaptain == officer)
            {
                lostCaptain = true;
                isCaptain = true;


                UIManager.Instance.GameOverScreen.captainName = string.IsNullOrEmpty(CurrentCaptain.CustomName) ? CurrentCaptain.Name : CurrentCaptain.CustomName;

                PlayerManager.Instance.StartCoroutine(UIManager.Instance.MainMenu.StaticNoiseGameOver(0.022222223f, -1f));
            }
            else
            {
                // Other officers leave the lineup, and their bridge slot is cleared using the
                // officer's stored bridge index.
                if(CurrentOfficers.Contains(officer))
                {
                    CurrentOfficers.Remove(officer);
                }
                UIManager.Instance.Bridge.RemoveOfficer(officer.bridgeOfficerIndex);
            }

            //Tracking
            TrackingManager.TrackOfficerDeath(lostCaptain, officer.CustomName, causeOfDeath, false);

            // Rebuilt after the removal so the sums drop a removed lineup officer's values.
            UpdateNetStats();

            UIManager.Instance.EncounterUI.ShowGraveStone(officer.CustomName, causeOfDeath, isCaptain);

            // Cleared only after tracking and the gravestone have used the custom name.
            officer.CustomName = string.Empty;
        }

        private void OnDestroy()
        {
            // The null checks cover destruction before Initialize has created the officer list or
            // set a captain.
            if (CurrentCaptain != null)
            {
                CurrentCaptain.CustomName = string.Empty;
                CurrentCaptain.Reset();
            }
            if (CurrentOfficers != null)
            {
                for (int i = 0; i < CurrentOfficers.Count; ++i)
                {
                    CurrentOfficers[i].CustomName = string.Empty;
                    CurrentOfficers[i].Reset();
                }
            }
        }

        /// <summary>
        /// Completely resets the state of the player
        /// </summary>
        public void Reset()
        {
            // Clears the party and equipment and reinstalls ship slot 0 through SetCurrentShip,
            // which resets that ship. The gross values are zeroed but the net table is not
            // rebuilt, so UpdateNetStats must run before net values reflect the new state.
            CurrentEquipment = new List<Equipment>();
            CurrentCaptain = null;
            CurrentOfficers.Clear();
            SetCurrentShip(InventoryManager.Instance.Ships.GetItem(0));

            ResetStats();
        }

        public void ResetStats()
        {
            //Reset stats
            List<StatType> changableStats = new List<StatType>(_grossStatDictionary.Keys);
            // Keys are copied to a list so entries are written while the dictionary itself is not
            // being enumerated.
            for (int i = 0; i < changableStats.Count; ++i)
            {
                // Each entry is read, changed and stored back, which keeps the change whether
                // ClampedInt is a struct or a class.
                ClampedInt clampedInt = _grossStatDictionary[changableStats[i]];
                clampedInt.Value = 0;
                _grossStatDictionary[changableStats[i]] = clampedInt;
            }
        }

        /// <summary>
        /// Sets the captain of the ship and updates the UI
        /// </summary>
        public void SetCurrentCaptain(Officer captain)
        {
            // A null captain only logs a warning; stats are still recomputed with whoever is
            // currently set.
            if (captain == null)
            {
                Debug.LogWarning("Captain is not valid.");
            }
            else
            {
                CurrentCaptain = captain;
                CurrentCaptain.isCaptainCurrently = true;
                CurrentCaptain.Reset();
                UIManager.Instance.Bridge.AssignCaptain(captain);
                // The captain's equipment is appended to whatever CurrentEquipment already holds,
                // so it counts in the net stats from the UpdateNetStats call below.
                CurrentEquipment.AddRange(captain.equipment);
            }

            UpdateNetStats();
        }

        /// <summary>
        /// Sets the ship and updates the UI
        /// </summary>
        public void SetCurrentShip(StatItem ship)
        {
            // Assigned before the null check, so passing null leaves no ship. The stat getters
            // then return 0 and UpdateGrossStat skips the ship term.
            CurrentShip = ship;
            if (CurrentShip == null)
            {
                Debug.LogWarning("Ship is not valid.");
                return;
            }
            CurrentShip.Reset();
        }

        /// <summary>
        /// Updates all the stats and stat related visuals
        /// </summary>
        public void UpdateNetStats()
        {
            // Gross must be rebuilt before equipment is applied, because the net table is copied
            // from it.
            UpdateGrossStats();

            //Apply equipment
            ApplyEquipmentToNetStats();

            //Update visuals
            Messenger.Send<float>("ship_update_fuel", Fuel);
            // Fuel and Crew here are the raw ship values from the properties, not the net values.
            Messenger.Send("SetCrewValue", Crew);
            Messenger.Send("SetHullValue");
        }

        /// <summary>
        /// Updates the gross stats
        /// </summary>
        private void UpdateGrossStats()
        {
            //Attributes
            UpdateGrossStat(StatType.Attack);
            UpdateGrossStat(StatType.Tactics);
            UpdateGrossStat(StatType.Diplomacy);
            UpdateGrossStat(StatType.Bravado);
            UpdateGrossStat(StatType.Science);

            //Secondary attributes
            UpdateGrossStat(StatType.Food);
            // These ship stats are recomputed only if the table holds an entry for them, since
            // UpdateGrossStat skips missing keys.
            UpdateGrossStat(StatType.Crew);
            UpdateGrossStat(StatType.Fuel);
            UpdateGrossStat(StatType.Hull);
            UpdateGrossStat(StatType.Health);

        }

        private void UpdateGrossStat(StatType statType)
        {
            // Stat types absent from the table are skipped rather than added.
            if (!_grossStatDictionary.ContainsKey(statType))
            {
                return;
            }
            //Set to default value and then apply statItems
            ClampedInt clampedInt = _grossStatDictionary[statType];
            // Rebuilt from scratch on each call: captain (0 if none), plus ship, plus each
            // officer. For example, captain Attack 3, ship 2 and officers with 1 and 4 give 3 + 2
            // + 1 + 4 = 10 as the raw sum assigned to the ClampedInt.
            clampedInt.Value = CurrentCaptain != null ? CurrentCaptain[statType] : 0;
            if(CurrentShip != null)
                clampedInt.Value += CurrentShip[statType];
            for(int i = 0; i < CurrentOfficers.Count; ++i)
            {
                clampedInt.Value += CurrentOfficers[i][statType];
            }
            _grossStatDictionary[statType] = clampedInt;
        }

        /// <summary>
        /// Applies equipment stat changes to the net stats
        /// </summary>
        private void ApplyEquipmentToNetStats()
        {
            // Starting from a fresh copy of the gross table each time keeps equipment effects from
            // stacking across calls; each item then modifies the net table in list order.
            _netStatDictionary = new Dictionary<StatType, ClampedInt>(_grossStatDictionary);
            for (int i = 0; i < CurrentEquipment.Count; ++i)
            {
                CurrentEquipment[i].ModifyAttributes(_netStatDictionary);
            }
        }

        /// <summary>
        /// Gets the value of the current stat
        /// </summary>
        /// <param name="type">Type of stat</param>
        /// <returns></returns>
        public int GetCurrentValue(StatType type)
        {
            // Cancel, NONE and stat types with no entry all read as 0.
            if (type == StatType.Cancel || type == StatType.NONE || !_netStatDictionary.ContainsKey(type))
            {
                return 0;
            }
            return _netStatDictionary[type].Value;
        }
        /// <summary>
        /// Gets the contribution that the crew has on this stat
        /// </summary>
        /// <param name="type">Type of stat</param>
        /// <returns></returns>
        public int GetCrewContribution(StatType type)
        {
            if (type == StatType.NONE || type == StatType.Cancel)
            {
                return 0;
            }

            // Counts only the captain and lineup officers, leaving out the ship and equipment. For
            // example, captain Science 2 and officers with 0 and 5 give 7.
            int captainContribution = CurrentCaptain != null ? CurrentCaptain[type] : 0;
            int officersContribution = 0;
            foreach (Officer officer in CurrentOfficers)
            {
                officersContribution += officer[type];
            }

            return captainContribution + officersContribution;
        }
        /// <summary>
        /// Gets the final contribution after equipment boosts or penalties
        /// </summary>
        /// <param name="type">Type of stat</param>
        /// <returns></returns>
        public ClampedInt GetNetContribution(StatType type)
        {
            // A missing stat yields a default ClampedInt instead of throwing.
            return _netStatDictionary.ContainsKey(type) ? _netStatDictionary[type] : new ClampedInt();
        }

        #region StatProps
        //STATS
        public int Food
        {
            // The getter reads the ship directly and gives 0 when there is no ship. The setter
            // writes to the ship, so a ship must be set, and then rebuilds the stat tables. Fuel,
            // Crew and Hull below follow the same pattern.
            get
            {
                return CurrentShip == null ? 0 : CurrentShip[StatType.Food];
            }
            set
            {
                CurrentShip[StatType.Food] = value;
                UpdateNetStats();
            }
        }
        public int Fuel
        {
            get
            {
                return CurrentShip == null ? 0 : CurrentShip[StatType.Fuel];
            }
            set
            {
                CurrentShip[StatType.Fuel] = value;
                UpdateNetStats();
            }
        }
        public int Crew
        {
            get
            {
                return CurrentShip == null ? 0 : CurrentShip[StatType.Crew];
            }
            set
            {
                CurrentShip[StatType.Crew] = value;
                UpdateNetStats();
            }
        }
        public int Hull
        {
            get
            {
                return CurrentShip == null ? 0 : CurrentShip[StatType.Hull];
            }
            set
            {
                CurrentShip[StatType.Hull] = value;
                UpdateNetStats();
            }
        }
        #endregion

        internal void UpdateShipStat(StatType statType, int amount)
        {
            // The ship applies the change itself, and the tables are rebuilt at once so readers
            // see the new value.
            CurrentShip.AdjustStatValue(statType, amount);
            UpdateNetStats();

            if (amount != 0)
            {
                string message = amount.ToString();
                Vector3 startPos = Vector3.zero;
                Vector3 endPos = Vector3.zero;

                if (amount > 0)
                {
                    message = message.Insert(0, "+");
                    startPos = UIManager.Instance.MainMenu.statPanel.GetStatPosition(statType);
                    endPos = startPos + Vector3.down * (120 * 0.5f);
                }
                else
                {
                    endPos = UIManager.Instance.MainMenu.statPanel.GetStatPosition(statType);
                    startPos = endPos + Vector3.down * (120 * 0.5f);
                }
            }
        }

        internal Officer GetOfficer(OutcomeTarget outcomeTarget)
        {
            // Officer slots map to lineup positions 0 to 2 and yield null when that position is
            // empty; unlisted targets also yield null.
            switch (outcomeTarget)
            {
                case OutcomeTarget.Captain:
                    return CurrentCaptain;
                case OutcomeTarget.AwayMissionOfficer:
                    return EncounterManager.Instance.AwayMissionOfficer;
                case OutcomeTarget.Officer1:
                    if (CurrentOfficers.Count > 0)
                        return CurrentOfficers[0];
                    break;
                case OutcomeTarget.Officer2:
                    if (CurrentOfficers.Count > 1)
                        return CurrentOfficers[1];
                    break;
                case OutcomeTarget.Officer3:
                    if (CurrentOfficers.Count > 2)
                        return CurrentOfficers[2];
                    break;
                default:
                    break;
            }
            return null;
        }

        internal void RemoveEquipment(int i)
        {
            // An index past the end is ignored. Neither overload rebuilds the stat tables.
            if (CurrentEquipment.Count > i)
            {
                CurrentEquipment.RemoveAt(i);
            }
        }
        internal void RemoveEquipment(Equipment equipment)
        {
            // Removes only the first matching entry if the item was added more than once.
            if (CurrentEquipment.Contains(equipment))
            {
                CurrentEquipment.Remove(equipment);
            }
        }

        internal void ReduceHealthBasedOnLowCrew(int crewComsuption, Dictionary<OutcomeTarget, Dictionary<StatType, int>> dictionary = null)
        {
            // The most recently added officer takes the loss; with an empty lineup the captain
            // does. The dictionary argument must be supplied and must not already hold the chosen
            // target, since Add throws on an existing key.
            if (CurrentOfficers.Count > 0)
            {
                Officer officerToKill = CurrentOfficers[CurrentOfficers.Count - 1];
                int currentOfficerHealth = officerToKill[StatType.Health];

                // The key is the lineup count cast to OutcomeTarget, so this relies on that enum
                // value naming the last lineup slot. The change is the larger of minus the current
                // health and crewComsuption. With health 2 and crewComsuption -5, Mathf.Max(-2,
                // -5) gives -2, so a negative consumption never takes more than the officer's
                // health.
                dictionary.Add((OutcomeTarget)(CurrentOfficers.Count), new Dictionary<StatType, int>
                {
                    {StatType.Health, Mathf.Max(-currentOfficerHealth, crewComsuption) }
                });
            }
            else
            {
                // This branch requires a captain to be set.
                int currentOfficerHealth = CurrentCaptain[StatType.Health];

                dictionary.Add(OutcomeTarget.Captain, new Dictionary<StatType, int>
                {
                    {StatType.Health, Mathf.Max(-currentOfficerHealth, crewComsuption) }
                });
            }
        }

        internal Sprite GetPortrait(OutcomeTarget outcomeTarget)
        {
            // Mirrors GetOfficer but returns the portrait sprite. The away-mission case
            // dereferences the EncounterManager officer, so one must be set.
            switch (outcomeTarget)
            {
                case OutcomeTarget.AwayMissionOfficer:
                    return EncounterManager.Instance.AwayMissionOfficer.Image;
                case OutcomeTarget.Officer1:
                    return (CurrentOfficers == null || CurrentOfficers.Count <= 0) ? null : CurrentOfficers[0].Image;
                case OutcomeTarget.Officer2:
                    return (CurrentOfficers == null || CurrentOfficers.Count <= 1) ? null : CurrentOfficers[1].Image;
                case OutcomeTarget.Officer3:
                    return (CurrentOfficers == null || CurrentOfficers.Count <= 2) ? null : CurrentOfficers[2].Image;
                case OutcomeTarget.Captain:
                    return CurrentCaptain == null ? null : CurrentCaptain.Image;
            }
            return null;
        }

        internal int GetMaxMemberStat()
        {
            // Requires a captain. Returns the single highest attribute across the captain and
            // lineup officers: with captain Attack 4 and an officer with Science 7, the result is
            // 7, whichever member or stat it comes from.
            int attack = CurrentCaptain[StatType.Attack];
            int science = CurrentCaptain[StatType.Science];
            int tactics = CurrentCaptain[StatType.Tactics];
            int diplomacy = CurrentCaptain[StatType.Diplomacy];
            int bravado = CurrentCaptain[StatType.Bravado];

            for (int i = 0; i < CurrentOfficers.Count; ++i)
            {
                attack = Mathf.Max(CurrentOfficers[i][StatType.Attack], attack);
                bravado = Mathf.Max(CurrentOfficers[i][StatType.Bravado], bravado);
                tactics = Mathf.Max(CurrentOfficers[i][StatType.Tactics], tactics);
                science = Mathf.Max(CurrentOfficers[i][StatType.Science], science);
                diplomacy = Mathf.Max(CurrentOfficers[i][StatType.Diplomacy], diplomacy);
            }
            return Mathf.Max(attack, science, tactics, diplomacy, bravado);
        }
    }
}
