/*
 * Runs a mission's encounters. It drives the mission, captain and officer pickers, shows each
 * encounter, rolls an outcome for the chosen action, and applies that outcome's stat changes to
 * the ship, captain, officers or away-mission officer. It also deducts food, fuel or crew each
 * travel tick. Control goes from the selection methods to ShowCurrentEncounter or ShowNextStep,
 * then EvaluateEncounterResult, then ParseResults for the effects. OnEncounterFinished then either
 * follows a branch or closes through EndEncounter. An away mission moves up to eight ship crew
 * into a redshirt team and returns the survivors at the end. Consumption rates are loaded from
 * MissionSettings by ApplyMissionSettings at Initialize and at each StartMission.
 */
namespace LanleVan.OrionTrail.Game {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using LanleVan.Framework.Managers;
    using LanleVan.Framework.Messenger;
    using LanleVan.Framework.Configuration;
    using LanleVan.Framework.Sound;
    using LanleVan.OrionTrail;
    using LanleVan.OrionTrail.Inventory;
    using LanleVan.OrionTrail.UI;
    using LanleVan.OrionTrail.SO;
    using LanleVan.OrionTrail.Inventory.Data;
    using LanleVan.OrionTrail.Inventory.RedShirtSet;
    using LanleVan.OrionTrail.SaveLoad;
    using LanleVan.Gameplay.OrionTrail.UI;

    /// <summary>
    /// Singleton holding the state of the encounter in progress and of any away mission. Most
    /// members read or change PlayerManager and UIManager singletons directly, so calls here have
    /// side effects on the HUD and player stats.
    /// </summary>
    public class EncounterManager : BaseSingletonManager<EncounterManager> {
        public OTMission CurrentMission { get; set; }
        public OTEncounter CurrentEncounter { get; set; }
        /// <summary>
        /// The outcome that has been randomly selected from result and success countable by dice.
        /// </summary>
        public OTEncounterOutcome CurrentOutcome { get; set; }
        /// <summary>
        /// True from StartAwayMission until EndEncounter. While set, EvaluateEncounterResult uses
        /// the away officer's stats and the redshirt team instead of the player's values.
        /// </summary>
        public bool AwayMissionActive = false;
        /// <summary>
        /// Upper bound on redshirts taken from ship crew by SetupAwayMissionCrew.
        /// </summary>
        public const int AWAY_MISSION_TEAM_MAX = 8;
        /// <summary>
        /// When not null, BeginAwayMission encounters do not start a new away mission. EndEncounter
        /// and Reset clear it.
        /// </summary>
        public Officer AwayMissionOfficer;
        /// <summary>
        /// Living redshirts of the away team. Its count is the per-redshirt bonus in
        /// EvaluateEncounterResult, and it is the pool RemoveRedShirt draws casualties from.
        /// </summary>
        public List<RedShirt> currentRedShirtList = new List<RedShirt>();
        /// <summary>
        /// Snapshot of the team as first formed. SetRedShirtName compares it with the current list
        /// to show who died.
        /// </summary>
        public List<RedShirt> initialRedShirtList = new List<RedShirt>(); 
        /// <summary>
        /// When set, RemoveRedShirt kills this redshirt before any random one and then clears it.
        /// </summary>
        public RedShirt? DeadRedshirt = null;
        /// <summary>
        /// Zeroed at each away mission start. Each count turns one Failure in the away outcome list
        /// into CriticalFailure.
        /// </summary>
        public int deadRedshirtCount = 0;

        /// <summary>
        /// Scratch table of per-tick consumption. ConsumeResources clears it on every call and
        /// refills only the entries that apply, so these zero presets only matter before the first
        /// tick.
        /// </summary>
        public Dictionary<OutcomeTarget, Dictionary<StatType, int>> consumeValues = new Dictionary<OutcomeTarget, Dictionary<StatType, int>>
                {
                    { OutcomeTarget.Ship,
                    new Dictionary<StatType, int> {
                        {StatType.Food,0 },
                        {StatType.Fuel,0 },
                        {StatType.Crew,0 }
                    }
                    },
                    {OutcomeTarget.Captain,
                    new Dictionary<StatType, int>
                    {
                        {StatType.Health,0},
                    }},
                    {OutcomeTarget.Officer1,
                    new Dictionary<StatType, int>
                    {
                        {StatType.Health,0},
                    }},
                    {OutcomeTarget.Officer2,
                    new Dictionary<StatType, int>
                    {
                        {StatType.Health,0},
                    }},
                    {OutcomeTarget.Officer3,
                    new Dictionary<StatType, int>
                    {
                        {StatType.Health,0},
                    }}
                };


        public float TravelTimeInSec {
            get {
                return _totalTravelTime;
            }
        }
        /// <summary>
        /// Ratio of elapsed to rolled maximum travel time, e.g. 30 of 120 seconds gives 0.25.
        /// </summary>
        public float TravelPercentage {
            get {
                return _totalTravelTime / _totalTimeTravelMax;
            }
        }

        /// <summary>
        /// Number of captains offered by the captain picker.
        /// </summary>
        const int _NUM_PICKER_CAPTAINS = 3;
        /// <summary>
        /// Number of officers offered by the officer picker.
        /// </summary>
        const int _NUM_PICKER_OFFICERS = 9;

        OTMission _currentMission;
        int _currentEncounterIndex;
        /// <summary>
        /// Cause reported when officers die. Each encounter overwrites it, and EndEncounter
        /// replaces it with a random starvation message.
        /// </summary>
        public string causeOfDeath = "Starved to death.";
        int _fuelComsuptionRatePerTick;
        int _baseFoodComsuptionRatePerTick;
        float _foodPerCrewComsuptionRatePerTick;
        int _baseCrewComsuptionRatePerTick;
        int _crewPerCrewComsuptionRatePerTick;
        float _totalTimeTravelMax;
        float _totalTravelTime;
        /// <summary>
        /// Per-tick consumption rates copied from MissionSettings by ApplyMissionSettings; the
        /// food-per-crew rate is fractional and rounded up where used.
        /// </summary>
        public List<float> encounterTimes;

        public void StartMissionSelection() {
            UIManager.Instance.MissionPicker.SetMissionPicker(SaveLoadManager.Rank);
            UIManager.Instance.ShowMissionPicker();
        }
        /// <summary>
        /// Offers three captains drawn by GetRandomList and clears the hide callback, so closing
        /// this picker triggers no follow-up.
        /// </summary>
        public void StartCaptainSelection() {
            UIManager.Instance.OfficerPicker.SetOfficerPicker(
                GetRandomList<Officer>(_NUM_PICKER_CAPTAINS, InventoryManager.Instance.Captains));
            UIManager.Instance.ShowCaptainPicker();
            UIManager.Instance.OfficerPicker.OnHideCallback = null;
        }
        /// <summary>
        /// Offers nine officers. Closing this picker calls OnOfficersPickerClose, which starts the
        /// mission.
        /// </summary>
        public void StartOfficerSelection() {
            UIManager.Instance.OfficerPicker.SetOfficerPicker(
                GetRandomList<Officer>(_NUM_PICKER_OFFICERS, InventoryManager.Instance.Officers));
            UIManager.Instance.ShowOfficerPicker(null);
            UIManager.Instance.OfficerPicker.OnHideCallback = OnOfficersPickerClose;
        }
        /// <summary>
        /// Flags the away mission and resets the death count before moving crew into redshirts. It
        /// hides the stat panel until the officer picker closes. The picker lists the current
        /// officers and tags them with the encounter. A static-noise transition runs at the same
        /// time and calls StartAwayMissionEncounter when done.
        /// </summary>
        public void StartAwayMission() {
            TrackingManager.TrackAwayMissions();
            AwayMissionActive = true;
            deadRedshirtCount = 0;
            Messenger.Send<bool>("Activate Stat Panel", false);
            SetupAwayMissionCrew();
            UIManager.Instance.OfficerPicker.SetOfficerPicker(GetCurrentOfficers());
            UIManager.Instance.ShowOfficerPicker(CurrentEncounter);
            UIManager.Instance.OfficerPicker.OnHideCallback = OnAwayMissionOfficersPickerClose;
            StartCoroutine(UIManager.Instance.MainMenu.StaticNoiseTransition(StartAwayMissionEncounter, 10, 2.0f / 90.0f, -1f));

        }
        /// <summary>
        /// Keeps the mission in both the private field and the property, hands it to the star map,
        /// and moves the game state machine to captain picking.
        /// </summary>
        public void SetCurrentMission(OTMission mission) {
            _currentMission = mission;
            CurrentMission = _currentMission;
            UIManager.Instance.StarMap.AssignMission(mission);
            GameManager.Instance.FSM.Request(GameManager.GameState.PickingCaptain);
        }
        /// <summary>
        /// Detaches itself before starting, so a later close of the same picker does not restart
        /// the mission.
        /// </summary>
        public void OnOfficersPickerClose() {
            UIManager.Instance.OfficerPicker.OnHideCallback = null;
            StartMission();
        }
        /// <summary>
        /// Runs when the away officer has been picked. The planet art comes from the encounter, or
        /// from the star map default when the encounter has none. The teleporter transition then
        /// calls PostAwayMissionTransitionCallback, and the stat panel is shown again.
        /// </summary>
        public void OnAwayMissionOfficersPickerClose() {
            UIManager.Instance.OfficerPicker.OnHideCallback = null;

            Planet awayMissionPlanet = CurrentEncounter.GetPlanet();
            if (awayMissionPlanet == null) {
                awayMissionPlanet = UIManager.Instance.StarMap.defaultPlanet;
            }

            UIManager.Instance.EncounterUI.SetEncounter(CurrentEncounter);
            UIManager.Instance.MainMenu.awayMissionDisplay.transitioned = false;
            StartCoroutine(UIManager.Instance.MainMenu.awayMissionDisplay.TransitionTeleporter(awayMissionPlanet.planetSurfaceSprite, awayMissionPlanet.planetBackdropSprite, 0.1f, 2f, PostAwayMissionTransitionCallback, true));
            Messenger.Send<bool>("Activate Stat Panel", true);
        }

        /// <summary>
        /// Moves crew from ship to away team one at a time, capped at eight. With 5 crew the team
        /// has 5 and the ship 0; with 12 crew the team has 8 and 4 stay aboard.
        /// </summary>
        public void SetupAwayMissionCrew() {
            // Make a new crew list for the away mission
            currentRedShirtList = new List<RedShirt>();
            int crewCount = Mathf.Min(PlayerManager.Instance.Crew, AWAY_MISSION_TEAM_MAX);
            for (int i = 0; i < crewCount; i++) {
                PlayerManager.Instance.Crew--;
                AddRedShirt();
            }
            // Copied after the team is full so later deaths in currentRedShirtList leave this list
            // untouched.
            initialRedShirtList = new List<RedShirt>(currentRedShirtList);
        }

        void PostAwayMissionTransitionCallback() {
            UIManager.Instance.MainMenu.awayMissionDisplay.transitioned = true;
            UIManager.Instance.MainMenu.UpdateHUD();
        }

        void StartAwayMissionEncounter() {
            UIManager.Instance.MainMenu.awayMissionDisplay.transitioned = false;
            UIManager.Instance.MainMenu.awayMissionDisplay.ToggleDisplay(true);
            UIManager.Instance.MainMenu.UpdateHUD();
        }

        /// <summary>
        /// Clears the game-over flag and rerolls the rates and maximum travel time before the star
        /// map intro begins.
        /// </summary>
        public void StartMission() {
            GameManager.Instance.GameOver = false;
            ApplyMissionSettings();
            UIManager.Instance.StarMap.BeginIntro();
        }
        /// <summary>
        /// Loads rates once at start-up and subscribes to GameOver. Shutdown removes the same
        /// handler.
        /// </summary>
        public override void Initialize() {
            base.Initialize();

            ApplyMissionSettings();

            Messenger.Accept<string, bool>("GameOver", OnGameOver);
            IsReady = true;
        }
        public override void Shutdown() {
            Messenger.Ignore<string, bool>("GameOver", OnGameOver);
            base.Shutdown();
        }
        /// <summary>
        /// Copies every consumption rate and rolls a new maximum travel time from the configured
        /// range, so each call can change the trip length.
        /// </summary>
        MissionSettings ApplyMissionSettings() {
            MissionSettings missionSettings = Config.Get<MissionSettings>();
            _foodPerCrewComsuptionRatePerTick = missionSettings.FoodPerCrewComsuptionRatePerTick;
            _fuelComsuptionRatePerTick = missionSettings.FuelComsuptionRatePerTick;
            _baseFoodComsuptionRatePerTick = missionSettings.BaseFoodComsuptionRatePerTick;
            _baseCrewComsuptionRatePerTick = missionSettings.BaseCrewComsuptionRatePerTick;
            _crewPerCrewComsuptionRatePerTick = missionSettings.CrewPerCrewComsuptionRatePerTick;
            _totalTimeTravelMax = missionSettings.TotalTravelTimeMaxRange.RandomFloat;
            return missionSettings;
        }
        /// <summary>
        /// Entry point for an encounter reached while travelling. Travel stops and the HUD
        /// refreshes even when newEncounter is null. A non-null encounter either starts an away
        /// mission or goes to the encounter UI, and it advances the encounter counter.
        /// </summary>
        public void ShowCurrentEncounter(OTEncounter newEncounter) {
            if (GameManager.Instance.GameOver) { return; }

            UIManager.Instance.StarMap.StopTravel();
            UIManager.Instance.MainMenu.UpdateHUD();

            if (newEncounter != null) {
                CurrentEncounter = newEncounter;

                // An away mission starts only when no away officer is already assigned, so nested
                // BeginAwayMission steps keep the running mission.
                if (CurrentEncounter.BeginAwayMission && AwayMissionOfficer == null) {
                    StartAwayMission();
                }
                else {
                    UIManager.Instance.EncounterUI.SetEncounter(CurrentEncounter);
                }

                _currentEncounterIndex++;
                causeOfDeath = CurrentEncounter.GetCauseOfDeath();
            }
        }
        public void StartNewGame() {
            GameManager.Instance.StartNewGame();
        }
        /// <summary>
        /// Shows a branch step of the same encounter. Unlike ShowCurrentEncounter, it leaves travel
        /// and the encounter counter alone.
        /// </summary>
        public void ShowNextStep(OTEncounter encounter) {
            if (GameManager.Instance.GameOver) { return; }
            CurrentEncounter = encounter;

            causeOfDeath = CurrentEncounter.GetCauseOfDeath();

            if (CurrentEncounter.BeginAwayMission && AwayMissionOfficer == null) {
                StartAwayMission();
            }
            else {
                UIManager.Instance.EncounterUI.SetEncounter(CurrentEncounter);
            }
        }
        /// <summary>
        /// Builds a list of outcome slots from the encounter's dice, changes slots according to the
        /// chosen stat, then picks one slot uniformly at random. A choice of NONE or Cancel skips
        /// all changes, keeps value at 0 and rolls on the raw list. awayOutcomeList reaches the UI
        /// either way; outside an away mission it is an unchanged copy.
        /// </summary>
        public void EvaluateEncounterResult(OTEncounterChoice choice, OTEncounter encounter) {
            List<OTEncounterOutcomeType> outcomeList = OTSettings.GetOutcomeList(encounter.dice);
            List<OTEncounterOutcomeType> awayOutcomeList = new List<OTEncounterOutcomeType>(outcomeList);

            int value = 0;
            OTEncounterOutcomeType selectedOutcomeType = OTEncounterOutcomeType.None;
            if (choice.type != StatType.NONE && choice.type != StatType.Cancel) {
                // Away path: death penalties go into awayOutcomeList first, which is then copied
                // into outcomeList for the bonuses. Indices stay aligned, so both lists can be
                // changed at the same slot.
                if (AwayMissionActive) {
                    value = AwayMissionOfficer[choice.type];
                    int successBonus = value;
                    int failBonus = currentRedShirtList.Count;

                    // Each dead redshirt turns the first Failure into CriticalFailure. Bonuses
                    // below work from the last Failure backwards, so penalties and bonuses start
                    // at opposite ends.
                    int deadCount = deadRedshirtCount;
                    while (deadCount-- > 0) {
                        int i = awayOutcomeList.IndexOf(OTEncounterOutcomeType.Failure);
                        if (i < 0) {
                            break;
                        }
                        awayOutcomeList[i] = OTEncounterOutcomeType.CriticalFailure;
                    }

                    outcomeList = new List<OTEncounterOutcomeType>(awayOutcomeList);

                    // Each point of the officer's stat turns the last remaining Failure into
                    // CriticalSuccess, stopping early when no Failure is left.
                    while (successBonus-- > 0) {
                        int i = outcomeList.LastIndexOf(OTEncounterOutcomeType.Failure);
                        if (i < 0) {
                            break;
                        }
                        outcomeList[i] = OTEncounterOutcomeType.CriticalSuccess;
                    }

                    // With no redshirts left, every remaining Failure becomes CriticalFailure in
                    // both lists. Otherwise each living redshirt turns one Failure into
                    // AwayMissionRedShirtSuccess. Example: [F,F,F,S], 1 dead, stat 1, 1 redshirt
                    // gives [CF,F,F,S], then [CF,F,CS,S], then [CF,RS,CS,S].
                    if (failBonus == 0) {
                        int i = outcomeList.LastIndexOf(OTEncounterOutcomeType.Failure);
                        while (i >= 0) {
                            awayOutcomeList[i] = OTEncounterOutcomeType.CriticalFailure;
                            outcomeList[i] = OTEncounterOutcomeType.CriticalFailure;
                            i = outcomeList.LastIndexOf(OTEncounterOutcomeType.Failure);
                        }
                    }
                    else {
                        while (failBonus-- > 0) {
                            int i = outcomeList.LastIndexOf(OTEncounterOutcomeType.Failure);
                            if (i < 0) {
                                break;
                            }
                            outcomeList[i] = OTEncounterOutcomeType.AwayMissionRedShirtSuccess;
                        }
                    }
                }
                else {

                    // Ship path: each stat point turns the last Failure into Success. Once no
                    // Failure remains, each further point turns the last Success into
                    // CriticalSuccess. Example: [F,F,S] with value 3 gives [F,S,S], then [S,S,S],
                    // then [S,S,CS].
                    value = PlayerManager.Instance.GetCurrentValue(choice.type);
                    int bonus = value;
                    while (bonus-- > 0) {
                        int i = outcomeList.LastIndexOf(OTEncounterOutcomeType.Failure);
                        if (i < 0) {
                            i = outcomeList.LastIndexOf(OTEncounterOutcomeType.Success);
                            if (i < 0) {
                                break;
                            }
                            else {
                                outcomeList[i] = OTEncounterOutcomeType.CriticalSuccess;
                            }
                        }
                        else {
                            outcomeList[i] = OTEncounterOutcomeType.Success;
                        }
                    }
                }
            }
            // The roll index goes to the UI together with the lists, so the slot that was picked
            // can be shown.
            int roll = Random.Range(0, outcomeList.Count);
            selectedOutcomeType = outcomeList[roll];

            CurrentOutcome = choice.GetOutcome(selectedOutcomeType);
            TrackingManager.TrackOutcome(choice.type, selectedOutcomeType);

            UIManager.Instance.EncounterUI.ShowEncounterResult(CurrentOutcome, choice, encounter, value, roll, outcomeList, awayOutcomeList);
        }
        /// <summary>
        /// Applies every target and stat adjustment in outcomeDict. It then lets equipment mitigate
        /// and discards any item that reports true. It shows the changes, schedules the death and
        /// explosion checks, adds the rewards and rechecks fuel. The rewards are cast to Equipment,
        /// so any reward of another type throws InvalidCastException.
        /// </summary>
        public void ParseResults(float displayDelay, Dictionary<OutcomeTarget, Dictionary<StatType, int>> outcomeDict, List<InventoryItem> rewards, bool whileTraveling = false) {
            List<OutcomeTarget> target = new List<OutcomeTarget>(outcomeDict.Keys);
            List<StatType> statType = null;
            for (int i = 0; i < target.Count; i++) {
                statType = new List<StatType>(outcomeDict[target[i]].Keys);
                for (int j = 0; j < statType.Count; j++) {
                    int adjustment = outcomeDict[target[i]][statType[j]];
                    AffectTarget(target[i], statType[j], adjustment);
                }
            }

            // Stepping i back after a removal re-tests the item that shifts into the freed slot.
            for (int i = 0; i < PlayerManager.Instance.CurrentEquipment.Count; i++) {
                if (PlayerManager.Instance.CurrentEquipment[i].TestMitigation(outcomeDict)) {
                    PlayerManager.Instance.RemoveEquipment(i--);
                }
            }

            TransitionManager.ShowResourceAdjustment(displayDelay, outcomeDict);

            // Deaths are resolved later, at half the star map speed, with the cause of death
            // current at this call.
            StartCoroutine(DelayOfficerDeath(causeOfDeath, UIManager.Instance.StarMap.speed * 0.5f));

            PlayerManager.Instance.CurrentEquipment.AddRange(rewards.ConvertAll(item => (Equipment)item));
            PlayerManager.Instance.UpdateNetStats();

            TrackingManager.TrackResourceInfo(whileTraveling, outcomeDict, causeOfDeath);

            UIManager.Instance.StarMap.TestFuel(PlayerManager.Instance.Fuel <= 0);
        }
        /// <summary>
        /// Waits, then handles a destroyed hull: it records the loss of all crew for tracking,
        /// waits for the result display to finish, sends ship_explode and freezes travel with
        /// negative infinity. It plays the explosion sound and hides the ship image. It then
        /// removes the captain and each officer whose health is at or below zero, or all of them
        /// once the hull is gone.
        /// </summary>
        IEnumerator DelayOfficerDeath(string causeOfDeath, float delay) {
            yield return new WaitForSeconds(delay);
            bool hullIsGone = PlayerManager.Instance.CurrentShip[StatType.Hull] <= 0;
            if (hullIsGone) {
                // This changes only the parameter, which hides the causeOfDeath field, so the
                // field keeps its value.
                causeOfDeath = "The Indestructible II -- not that indestructible.";

                // An explosion demands lives!
                int crewCount = PlayerManager.Instance.CurrentShip[StatType.Crew];
                if (crewCount > 0) {
                    bool addToDisplay = false;
                    var outcomeDict = new Dictionary<OutcomeTarget, Dictionary<StatType, int>> {
                        { OutcomeTarget.Ship, new Dictionary<StatType, int> {
                                { StatType.Crew, -crewCount } } } };
                    // Passing false as the while-travelling flag records these crew losses for
                    // tracking without applying them here.
                    TrackingManager.TrackResourceInfo(addToDisplay, outcomeDict, causeOfDeath);
                }

                while (TransitionManager.ShowingResults) {
                    yield return 0;
                }

                Messenger.Send("ship_explode");

                UIManager.Instance.StarMap.travelFreeze = float.NegativeInfinity;

                SoundManager.Play2DClip(UIManager.Instance.StarMap.shipExplosionSFX,
                    null, SaveLoadManager.SFXVolume);

                float explodeDelay = 0.4165f / 1f;
                yield return new WaitForSeconds(explodeDelay);
                UIManager.Instance.StarMap.ship.GetComponent<Image>().enabled = false;
                yield return new WaitForSeconds(explodeDelay + 0.2f);
            }

            if (PlayerManager.Instance.CurrentCaptain[StatType.Health] <= 0 || hullIsGone) {
                //Execute captain
                PlayerManager.Instance.RemoveOfficer(PlayerManager.Instance.CurrentCaptain, causeOfDeath);
            }
            // The i-- re-checks the slot the next officer moves into if RemoveOfficer shrinks the
            // list.
            for (int i = 0; i < PlayerManager.Instance.CurrentOfficers.Count; i++) {
                if (PlayerManager.Instance.CurrentOfficers[i][StatType.Health] <= 0 || hullIsGone) {
                    PlayerManager.Instance.RemoveOfficer(PlayerManager.Instance.CurrentOfficers[i--], causeOfDeath);
                }
            }

            PlayerManager.Instance.UpdateNetStats();
            UIManager.Instance.MainMenu.UpdateHUD();
        }
        /// <summary>
        /// number is a negative adjustment, and -number redshirts die unless the team empties
        /// first. Example: -2 with 3 alive leaves 1. A pending DeadRedshirt is taken before any
        /// random pick, and each death is announced with the redshirt's index and tracked.
        /// </summary>
        void RemoveRedShirt(int number, string causeOfDeath) {
            while (number++ < 0 && currentRedShirtList.Count > 0) {
                if (DeadRedshirt.HasValue == true) {
                    Messenger.Send<int>("OnAwayMissionRedShirtDeath", DeadRedshirt.Value.index);
                    currentRedShirtList.Remove(DeadRedshirt.Value);
                    TrackingManager.TrackSingleRedShirtDeath(DeadRedshirt.Value, causeOfDeath);
                    DeadRedshirt = null;
                }
                else {
                    int r = Random.Range(0, currentRedShirtList.Count);
                    RedShirt redShirt = currentRedShirtList[r];
                    Messenger.Send<int>("OnAwayMissionRedShirtDeath", redShirt.index);
                    TrackingManager.TrackSingleRedShirtDeath(redShirt, causeOfDeath);
                    currentRedShirtList.RemoveAt(r);
                }
                if (currentRedShirtList.Count == 0) {
                    break;
                }
            }
        }
        /// <summary>
        /// Routes one adjustment to its target. Officer slots that have no officer ignore the
        /// change, so losses aimed at empty seats disappear.
        /// </summary>
        void AffectTarget(OutcomeTarget outcomeTarget, StatType statType, int adjustment) {
            int crewCount = PlayerManager.Instance.CurrentOfficers.Count;
            switch (outcomeTarget) {
                case OutcomeTarget.Ship:
                    PlayerManager.Instance.UpdateShipStat(statType, adjustment);
                    break;
                case OutcomeTarget.Captain:
                    PlayerManager.Instance.CurrentCaptain[statType] += adjustment;
                    break;
                case OutcomeTarget.Officer1:
                    if (crewCount >= 1) { PlayerManager.Instance.CurrentOfficers[0][statType] += adjustment; }
                    break;
                case OutcomeTarget.Officer2:
                    if (crewCount >= 2) { PlayerManager.Instance.CurrentOfficers[1][statType] += adjustment; }
                    break;
                case OutcomeTarget.Officer3:
                    if (crewCount >= 3) { PlayerManager.Instance.CurrentOfficers[2][statType] += adjustment; }
                    break;
                // A Crew change on the away officer also changes that officer's stat. A loss kills
                // that many redshirts, and a gain goes to ship crew, not to the away team.
                case OutcomeTarget.AwayMissionOfficer:
                    if (AwayMissionOfficer != null) {
                        AwayMissionOfficer[statType] += adjustment;
                        if (statType == StatType.Crew) {
                            if (adjustment < 0) {
                                RemoveRedShirt(adjustment, causeOfDeath);
                            }
                            else {
                                PlayerManager.Instance.UpdateShipStat(statType, adjustment);
                            }
                        }
                    }
                    else {
                        Debug.LogWarning("Invalied target:  away mission officer requested on a non-away mission!");
                    }
                    break;
                default:
                    Debug.LogError("Invalid target:  " + outcomeTarget);
                    break;
            }
        }
        /// <summary>
        /// Reads captain and away-officer health before the game-over check. If the outcome has a
        /// branch, the captain lives, and either no away mission is active or its officer lives, it
        /// continues with the first child, provided that child is an encounter. Otherwise the
        /// encounter closes.
        /// </summary>
        public void OnEncounterFinished() {
            UIManager.Instance.EncounterUI.OnHideCallback = null;
            bool captainLives = PlayerManager.Instance.CurrentCaptain[StatType.Health] > 0;
            bool awayMissionOfficerLives = false;
            if (EncounterManager.Instance.AwayMissionOfficer != null) {
                awayMissionOfficerLives = EncounterManager.Instance.AwayMissionOfficer[StatType.Health] > 0;
            }

            if (GameManager.Instance.GameOver) { return; }
            if (CurrentOutcome.HasBranch && captainLives) {
                if (AwayMissionActive == false || AwayMissionOfficer == null || AwayMissionOfficer[StatType.Health] > 0) {
                    if (CurrentOutcome.Children[0] is OTEncounter) {
                        ShowNextStep(CurrentOutcome.Children[0] as OTEncounter);
                        return;
                    }
                }
            }

            // Surviving redshirts go back to ship crew before both team lists are cleared. A
            // living officer teleports back and then reaches EndEncounter through
            // EndTransitionToBridge. A dead one gets the teleporter and a longer static-noise
            // transition running at the same time, and the noise calls EndEncounter.
            if (AwayMissionActive) {
                if (currentRedShirtList != null && currentRedShirtList.Count > 0) {
                    PlayerManager.Instance.Crew += currentRedShirtList.Count;
                    currentRedShirtList.Clear();
                    initialRedShirtList.Clear();
                }
                if (awayMissionOfficerLives) {
                    StartCoroutine(UIManager.Instance.MainMenu.awayMissionDisplay.TransitionTeleporter(UIManager.Instance.MainMenu.awayMissionDisplay.teleporterSprite, null, 0.1f, 2f, EndTransitionToBridge));
                }
                else {
                    StartCoroutine(UIManager.Instance.MainMenu.awayMissionDisplay.TransitionTeleporter(UIManager.Instance.MainMenu.awayMissionDisplay.teleporterSprite, null, 0.1f, 2f));
                    StartCoroutine(UIManager.Instance.MainMenu.StaticNoiseTransition(EndEncounter, 30, 2.0f / 90.0f, 0.05f));
                }
            }
            else {
                EndEncounter();
            }
        }
        void EndTransitionToBridge() {

            StartCoroutine(UIManager.Instance.MainMenu.StaticNoiseTransition(EndEncounter, 10, 2.0f / 90.0f, 1.5f));
        }
        /// <summary>
        /// Returns the game to Traveling and clears the encounter, outcome and away-mission state.
        /// Clearing AwayMissionOfficer lets the next BeginAwayMission encounter open a new away
        /// mission.
        /// </summary>
        public void EndEncounter() {
            GameManager.Instance.FSM.Request(GameManager.GameState.Traveling);
            UIManager.Instance.MainMenu.awayMissionDisplay.ReturnOfficerToBridge();
            CurrentOutcome = null;
            CurrentEncounter = null;
            causeOfDeath = OTSettings.GetRandomStarvedToDeath();
            if (AwayMissionActive) {
                UIManager.Instance.MainMenu.awayMissionDisplay.ToggleDisplay(false);
            }
            AwayMissionActive = false;
            AwayMissionOfficer = null;
            UIManager.Instance.EncounterUI.Hide();
            MainPopupUI.Instance.Hide();
        }
        /// <summary>
        /// Returns a copy, so picker changes to the list do not alter the player's officer list.
        /// </summary>
        List<Officer> GetCurrentOfficers() {
            return new List<Officer>(PlayerManager.Instance.CurrentOfficers);
        }
        /// <summary>
        /// Stops travel and every coroutine on this manager, including any pending
        /// DelayOfficerDeath. A win raises the saved rank only when the finished mission's rank
        /// equals it. Finishing rank 2 with saved rank 2 saves 3; finishing rank 1 leaves it at 2.
        /// </summary>
        void OnGameOver(string reason, bool goodOutcome) {
            UIManager.Instance.StarMap.StopTravel();
            StopAllCoroutines();
            UIManager.Instance.MainMenu.UpdateHUD();

            if (goodOutcome == true) {
                TrackingManager.TestSteamAchievement(string.Format("StarMapComplete_{0}", UIManager.Instance.StarMap.Mission.Rank));
                TrackingManager.TrackMissionsCompleted();

                if (SaveLoadManager.Rank == UIManager.Instance.StarMap.Mission.Rank) {
                    SaveLoadManager.Rank = UIManager.Instance.StarMap.Mission.Rank + 1;
                    SaveLoadManager.Save();
                }
            }
        }
        /// <summary>
        /// Estimates consumption over ticks minus one. The per-crew rate doubles while fuel is
        /// empty. Fuel stays null when none is left. Food is set while food remains; otherwise crew
        /// is set while crew remains, so the two are never both set. Example: base 1, per crew 0.5,
        /// 3 crew, fuel left, ticks 5 gives (1 + ceil(1.5)) × 4 = 12 food.
        /// </summary>
        public void EstimateConsumptionRate(int ticks, out int? food, out int? fuel, out int? crew) {
            ticks--;
            food = null; crew = null; fuel = null;

            int officerBonus = PlayerManager.Instance.Fuel <= 0 ? 2 : 1;

            if (PlayerManager.Instance.Fuel > 0) {
                fuel = _fuelComsuptionRatePerTick * ticks;
            }
            if (PlayerManager.Instance.Food > 0) {
                food = _baseFoodComsuptionRatePerTick
                       + Mathf.CeilToInt(_foodPerCrewComsuptionRatePerTick * PlayerManager.Instance.Crew * officerBonus);
                food *= ticks;
            }
            else {
                if (PlayerManager.Instance.Crew > 0) {
                    crew = _baseCrewComsuptionRatePerTick
                           + _crewPerCrewComsuptionRatePerTick * PlayerManager.Instance.Crew * officerBonus;
                    crew *= ticks;
                }
            }
        }
        /// <summary>
        /// Builds one tick of signed adjustments in consumeValues and passes them to ParseResults
        /// as a while-travelling result with no rewards. Each loss is capped by Max at the amount
        /// on hand. For example, 3 fuel and a rate of -5 gives -3.
        /// </summary>
        public void ConsumeResources(float delay) {
            int multiplier = 1;

            int foodDef = multiplier * (_baseFoodComsuptionRatePerTick + Mathf.CeilToInt(_foodPerCrewComsuptionRatePerTick * PlayerManager.Instance.Crew));
            int crewDef = multiplier * (_baseCrewComsuptionRatePerTick + _crewPerCrewComsuptionRatePerTick * PlayerManager.Instance.Crew);

            // The dictionary is reused between ticks. Clearing it keeps entries from a previous
            // tick from being applied again.
            consumeValues.Clear();

            int fuel = PlayerManager.Instance.Fuel;
            if (fuel > 0) {
                consumeValues.Add(OutcomeTarget.Ship,
                    new Dictionary<StatType, int> { { StatType.Fuel, Mathf.Max(-fuel, _fuelComsuptionRatePerTick) } });
            }

            int food = PlayerManager.Instance.Food;
            if (food > 0) {
                if (consumeValues.ContainsKey(OutcomeTarget.Ship)) {
                    consumeValues[OutcomeTarget.Ship].Add(StatType.Food, Mathf.Max(foodDef, -food));
                }
                else {
                    consumeValues.Add(OutcomeTarget.Ship,
                        new Dictionary<StatType, int> { { StatType.Food, Mathf.Max(foodDef, -food) } });
                }
            }
            else {
                // With food gone, crew starves instead. With no crew either, the captain's health
                // is reduced, and that method receives consumeValues to add its entry there.
                int crew = PlayerManager.Instance.Crew;
                if (crew <= 0) {
                    // Captain is losing health due to poor leadership
                    PlayerManager.Instance.ReduceHealthBasedOnLowCrew(-multiplier * Config.Get<MissionSettings>().CrewPerOfficerConsumption, consumeValues);
                }
                else {
                    if (consumeValues.ContainsKey(OutcomeTarget.Ship)) {
                        consumeValues[OutcomeTarget.Ship].Add(StatType.Crew, Mathf.Max(crewDef, -crew));
                    }
                    else {
                        consumeValues.Add(OutcomeTarget.Ship,
                            new Dictionary<StatType, int> { { StatType.Crew, Mathf.Max(crewDef, -crew) } });
                    }
                }

            }

            ParseResults(delay, consumeValues, new List<InventoryItem>(), true);
            UIManager.Instance.MainMenu.UpdateHUD();
        }
        /// <summary>
        /// Clears the encounter counter, mission, away officer and elapsed travel, and rolls a new
        /// maximum travel time.
        /// </summary>
        public void Reset() {
            _currentEncounterIndex = 0;
            _currentMission = null;
            AwayMissionOfficer = null;
            _totalTravelTime = 0f;
            _totalTimeTravelMax = Config.Get<MissionSettings>().TotalTravelTimeMaxRange.RandomFloat;
        }
        /// <summary>
        /// Picks up to number items without repeats. Force items are taken first in list order; any
        /// beyond number are dropped. Hide items are never offered, and the rest are drawn at
        /// random. Example: 3 wanted, 1 Force, 1 Hide, 5 others gives the Force item plus 2 of the
        /// 5. A warning is logged when fewer items exist than requested.
        /// </summary>
        public static List<T> GetRandomList<T>(int number, BaseInventory<T> inventory) where T : InventoryItem {
            List<T> masterList = inventory.GetNewMasterList(false);
            List<T> selectedList = new List<T>();
            // Filter
            for (int i = 0; i < masterList.Count; i++) {
                switch (masterList[i].randomization) {
                    case InventoryItem.InventoryRandomization.Force:
                        if (selectedList.Count < number) {
                            selectedList.Add(masterList[i]);
                        }
                        masterList.RemoveAt(i--);
                        break;
                    case InventoryItem.InventoryRandomization.Hide:
                        masterList.RemoveAt(i--);
                        break;
                }
            }

            // Add the rest randomly
            while (selectedList.Count < number && masterList.Count > 0) {
                int i = UnityEngine.Random.Range(0, masterList.Count);
                selectedList.Add(masterList[i]);
                masterList.RemoveAt(i);
            }
            if (selectedList.Count != number) {
                Debug.LogWarning("Request number of items, " + number + ", is not the same as the given items:  " + selectedList.Count);
            }
            masterList.Clear();
            return selectedList;
        }
        /// <summary>
        /// Draws again whenever the drawn name already belongs to the team, so names in one team
        /// are unique. The index is the list position at the time of adding.
        /// </summary>
        internal RedShirt AddRedShirt() {
            if (currentRedShirtList == null) {
                currentRedShirtList = new List<RedShirt>();
            }

            RedShirt newRedShirt = InventoryManager.Instance.RedShirt.GetRedShirt();                
            if (currentRedShirtList.Exists(x => string.Equals(x.name, newRedShirt.name))) {
                return AddRedShirt();
            }

            newRedShirt.index = currentRedShirtList.Count;
            currentRedShirtList.Add(newRedShirt);
            return newRedShirt;
        }

        /// <summary>
        /// Labels a UI slot with the i-th original redshirt and toggles it alive if that redshirt
        /// is still in the current list. It returns false for slots past the original team or for
        /// dead redshirts.
        /// </summary>
        internal bool SetRedShirtName(RedShirtUISet redShirtSet, int i) {
            if (initialRedShirtList == null || initialRedShirtList.Count <= i) {
                return false;
            }
            redShirtSet.text.text = initialRedShirtList[i].name;
            bool isAlive = currentRedShirtList.Contains(initialRedShirtList[i]);
            redShirtSet.Toggle(isAlive);
            return isAlive;
        }
    }
}
