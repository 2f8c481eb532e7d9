/*
 * Holds tunable game data (stat colors and sprites, dice definitions, starting resources, popup
 * and transition timings, and outcome text) and exposes it through static accessors. Every
 * accessor reads through Instance, which is fetched from Config.Get on first use and cached
 * afterwards. Stat and dice lookups scan small lists. Dice lookups fall back to the first
 * definition, with a warning, when an ID is unknown. DiceDefinition turns per-outcome face counts
 * into a face list and supplies resource gain multipliers.
 */
using Gameplay.OrionTrail.Attributes;
using LanleVan.Framework.Configuration;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.SO
{
    public class OTSettings : ConfigSettings
    {
        [SerializeField]
        [Tooltip("DO NOT UPDATE MANUALLY:  This will update when build iterations are made.")]
        public string Version = "0.1";
        /// <summary>
        /// The defaults cover the five skill stats with colors only. Their sprite slots start null,
        /// so the sprite getters return null until those slots are filled in the inspector. Lookups
        /// use List.Find, so if a stat is listed twice only the first entry counts.
        /// </summary>
        [SerializeField]
        List<StatInfoSet> statInfoSet = new List<StatInfoSet>()
        {
            new StatInfoSet(StatType.Attack, new Color32(198,85,62,255), null, null, null),
            new StatInfoSet(StatType.Tactics, new Color32(28,161,183,255), null, null, null),
            new StatInfoSet(StatType.Diplomacy, new Color32(96,191,136,255), null, null, null),
            new StatInfoSet(StatType.Science, new Color32(206,204,124,255), null, null, null),
            new StatInfoSet(StatType.Bravado, new Color32(161,112,183,255), null, null, null) 
        };
        [SerializeField]
        Sprite plusSprite = null;
        [SerializeField]
        Sprite minusSprite = null;
        [SerializeField]
        Sprite fullHeart = null;
        [SerializeField]
        Sprite emptyHeart = null;

        /// <summary>
        /// Searched by diceID in GetDice and GetOutcomeList. Entry 0 is the fallback for an unknown
        /// ID, so requesting an unknown ID while the list is empty makes that index access throw.
        /// </summary>
        [SerializeField]
        List<DiceDefinition> diceDefinitionList = new List<DiceDefinition>();

        /// <summary>
        /// These four values are added to a stat dictionary by AddDefaultsToDictionary, where
        /// defaultShield is stored under StatType.Hull.
        /// </summary>
        [SerializeField]
        public ClampedInt defaultCrew;
        [SerializeField]
        public ClampedInt defaultFuel;
        [SerializeField]
        public ClampedInt defaultShield;
        [SerializeField]
        public ClampedInt defaultFood;

        [SerializeField]
        AudioClip defaultPing;

        [SerializeField]
        Gradient riskGradient;

        [SerializeField]
        AnimationCurve popupFromShipCurve;
        [SerializeField]
        Vector3 popupFromShipOffset = Vector3.zero;

        /// <summary>
        /// GetShipSpeed returns the reciprocals of these values, not the values themselves.
        /// </summary>
        public float shipSpeed = 2;
        public float slowShipSpeed = 1;
        [SerializeField]
        Sprite lockedRollerSprite = null;
        public float resourcePopupDelay = 0.58f;
        /// <summary>
        /// GetPopupTransitionTime hands these out as start-time and duration pairs, choosing the
        /// positive or the negative pair.
        /// </summary>
        [SerializeField]
        float positivePopupStartTime = 0.5f;
        [SerializeField]
        float negativePopupStartTime = 0.5f;
        [SerializeField]
        float positivePopupTime = 0.5f;
        [SerializeField]
        float negativePopupTime = 0.5f;

        /// <summary>
        /// These are parallel arrays read with the same index by GetBackdropSprite, so an index
        /// must be valid in both.
        /// </summary>
        public Sprite[] resourceBackdropSprites = null;
        public AudioClip[] resourceWarningSFX = null;

        /// <summary>
        /// Format strings for SetBadOutcome and SetGoodOutcome, where {0} receives the captain name
        /// and {1} the mission name.
        /// </summary>
        public string goodOutcomeDescription;
        public string badOutcomeDescription;
        public string badOutcomeTitle;

        [SerializeField]
        TransitionInfo encounterWindowTransitionInfo = new TransitionInfo();
        [SerializeField]
        TransitionInfo encounterTextFadeInfo = new TransitionInfo();
        [SerializeField]
        TransitionInfo framingTransitionInfo = new TransitionInfo();
        [SerializeField]
        TransitionInfo choiceFadeInfo = new TransitionInfo();
        [SerializeField]
        TransitionInfo rewardTransitionInfo = new TransitionInfo();

        [SerializeField]
        [Tooltip("The range of ticks in which a fuel event will occur")]
        ClampedInt fuelTickRange;

        [SerializeField]
        [Tooltip("Array of ways you can starve to death.")]
        string[] starvedToDeathText = new string[0];

        /// <summary>
        /// One stat's display data: its color and three sprites, read by the static stat getters.
        /// </summary>
        [Serializable]
        internal struct StatInfoSet
        {
            [SerializeField]
            internal StatType stat;
            [SerializeField]
            internal Color color;
            [SerializeField]
            internal Sprite sprite;
            [SerializeField]
            internal Sprite buttonSprite;
            [SerializeField]
            internal Sprite backdropSprite;
            internal StatInfoSet(StatType stat, Color color, Sprite sprite, Sprite buttonSprite, Sprite backdropSprite)
            {
                this.stat = stat;
                this.color = color;
                this.sprite = sprite;
                this.buttonSprite = buttonSprite;
                this.backdropSprite = backdropSprite;
            }
        }

        static OTSettings instance = null;
        /// <summary>
        /// Fetches the settings from Config on the first read and returns the cached object
        /// afterwards. If the fetch yields null, the null check repeats, so the next read fetches
        /// again.
        /// </summary>
        static OTSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Config.Get<OTSettings>();
                }
                return instance;
            }

            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// List.Find on a struct list returns default(StatInfoSet) when nothing matches. An
        /// unlisted stat therefore yields a default color here, and null from the sprite getters,
        /// rather than an error.
        /// </summary>
        public static Color GetStatColor(StatType statType)
        {
            var val = Instance.statInfoSet.Find(x => x.stat == statType);
            return val.color;
        }

        public static Sprite GetStatSprite(StatType statType)
        {
            var val = Instance.statInfoSet.Find(x => x.stat == statType);
            return val.sprite;
        }

        internal static Sprite GetStatBackdropSprite(StatType statType)
        {
            var val = Instance.statInfoSet.Find(x => x.stat == statType);
            return val.backdropSprite;
        }

        public static Sprite GetBackdropSprite(int index, out AudioClip clip)
        {
            clip = Instance.resourceWarningSFX[index];
            return Instance.resourceBackdropSprites[index];
        }

        public static Sprite GetPlusOrMinus(bool plus)
        {
            return plus ? Instance.plusSprite : Instance.minusSprite;
        }

        public static Sprite GetHeart(bool full)
        {
            return full ? Instance.fullHeart : Instance.emptyHeart;
        }

        public static Sprite GetStatButton(StatType statType)
        {
            var val = Instance.statInfoSet.Find(x => x.stat == statType);
            return val.buttonSprite;
        }

        /// <summary>
        /// Reads the captain and mission names from UIManager at call time, so the game-over screen
        /// and the star map's mission must already exist.
        /// </summary>
        public static void SetBadOutcome(Text description, Text title)
        {
            description.text = string.Format(Instance.badOutcomeDescription, UIManager.Instance.GameOverScreen.captainName, UIManager.Instance.StarMap.Mission.Name);
            title.text = Instance.badOutcomeTitle;
        }

        public static void SetGoodOutcome(Text description)
        {
            description.text = string.Format(Instance.goodOutcomeDescription, UIManager.Instance.GameOverScreen.captainName, UIManager.Instance.StarMap.Mission.Name);
        }

        /// <summary>
        /// A null or empty ID is treated as NORMAL by recursing once. An unknown ID logs a warning
        /// and falls back to the first definition. Each call builds a new list, so callers can
        /// reorder or remove faces without changing the definition.
        /// </summary>
        public static List<OTEncounterOutcomeType> GetOutcomeList(string diceID)
        {
            if(string.IsNullOrEmpty(diceID))
            {
                return GetOutcomeList(DiceDefinition.NORMAL);
            }
            var index = Instance.diceDefinitionList.FindIndex(x => x.diceID == diceID);
            if (index < 0)
            {
                Debug.LogWarning(string.Format("Requested dice, {0}, not created!", diceID));
                return Instance.diceDefinitionList[0].GetDefaultOutComeList();
            }
            return Instance.diceDefinitionList[index].GetDefaultOutComeList();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when a key is already present, so the dictionary
        /// must not already hold Crew, Fuel, Hull or Food.
        /// </summary>
        public static void AddDefaultsToDictionary(ref Dictionary<StatType, ClampedInt> statDictionary)
        {
            statDictionary.Add(StatType.Crew, Instance.defaultCrew);
            statDictionary.Add(StatType.Fuel, Instance.defaultFuel);
            statDictionary.Add(StatType.Hull, Instance.defaultShield);
            statDictionary.Add(StatType.Food, Instance.defaultFood);
        }

        public static Color GetRiskGradient(float percent)
        {
            return Instance.riskGradient.Evaluate(percent);
        }

        /// <summary>
        /// Unlike the other accessors, this one checks Instance for null and returns no clip
        /// instead of dereferencing it.
        /// </summary>
        internal static AudioClip GetDefaultPing()
        {
            return Instance != null ? Instance.defaultPing : null;
        }

        /// <summary>
        /// Resolves the ID the same way as GetOutcomeList: an empty ID means "Normal", and an
        /// unknown ID falls back to entry 0 with a warning. DiceDefinition is a struct, so the
        /// caller gets a copy, and edits to it do not reach the list.
        /// </summary>
        internal static DiceDefinition GetDice(string diceID)
        {
            if (string.IsNullOrEmpty(diceID))
            {
                diceID = "Normal";
            }
            var index = Instance.diceDefinitionList.FindIndex(x => x.diceID == diceID);
            if (index < 0)
            {
                Debug.LogWarning(string.Format("Requested dice, {0}, not created!", diceID));
                return Instance.diceDefinitionList[0];
            }
            return Instance.diceDefinitionList[index];
        }

        internal static float EvaluatePopupCurve(float percent)
        {
            return Instance.popupFromShipCurve.Evaluate(percent);
        }

        /// <summary>
        /// Vector3 is a value type, so negating x changes only the local copy. Passing false
        /// mirrors the offset horizontally, for example turning (1.5, 2, 0) into (-1.5, 2, 0).
        /// </summary>
        internal static Vector3 GetPopupFromShipOffset(bool p)
        {
            var v = Instance.popupFromShipOffset;
            if (!p)
            {
                v.x *= -1;
            }
            return v;
        }

        internal static TransitionInfo GetEncounterWindowTransitionInfo()
        {
            return Instance.encounterWindowTransitionInfo;
        }
        internal static TransitionInfo GetEncounterTransitionInfo()
        {
            return Instance.encounterTextFadeInfo;
        }

        internal static TransitionInfo GetChoiceTransitionInfo()
        {
            return Instance.choiceFadeInfo;
        }

        internal static TransitionInfo GetFramingFadeInfo()
        {
            return Instance.framingTransitionInfo;
        }

        internal static TransitionInfo GetRewardTransitionInfo()
        {
            return Instance.rewardTransitionInfo;
        }

        internal static string GetVersion()
        {
            return string.Format("Version:  {0}", Instance.Version);
        }

        /// <summary>
        /// time receives the popup duration and curTime its starting value, both chosen by
        /// positiveOutcome. With the defaults, each is 0.5 either way.
        /// </summary>
        internal static void GetPopupTransitionTime(bool positiveOutcome, out float time, out float curTime)
        {
            time = positiveOutcome ? Instance.positivePopupTime : Instance.negativePopupTime;
            curTime = positiveOutcome ? Instance.positivePopupStartTime : Instance.negativePopupStartTime;
        }

        /// <summary>
        /// Returns the reciprocal of the chosen speed. With the defaults, 1/2 gives 0.5 when fueled
        /// and 1/1 gives 1.0 when not. A zero speed gives float infinity.
        /// </summary>
        internal static float GetShipSpeed(bool hasFuel)
        {
            return 1f / (hasFuel ? Instance.shipSpeed : Instance.slowShipSpeed);
        }

        /// <summary>
        /// Draws a tick count from fuelTickRange through RandomInt, and the int is widened to float
        /// on return.
        /// </summary>
        internal static float GetFuelEventTime()
        {
            return Instance.fuelTickRange.RandomInt;
        }

        /// <summary>
        /// Random.Range with int arguments excludes its upper bound, so the index stays within 0 to
        /// Length-1. A null or empty array falls back to a fixed phrase.
        /// </summary>
        internal static string GetRandomStarvedToDeath()
        {
            if(Instance.starvedToDeathText == null || Instance.starvedToDeathText.Length == 0)
            {
                return "Starved to death";
            }
            return Instance.starvedToDeathText[UnityEngine.Random.Range(0, Instance.starvedToDeathText.Length)];
        }

        /// <summary>
        /// Describes a die by how many faces of each outcome it has, plus per-resource multipliers.
        /// The constants are IDs matched against diceID.
        /// </summary>
        [Serializable]
        public struct DiceDefinition
        {
            public const string NORMAL = "Normal";
            public const string HARD = "Hard";
            public const string EXTREME = "Extreme";
            public const string AWAY = "Away";
            public string diceID;
            [IntSlider(0,20,1f, 1/2f, 1/2f)]
            public int critFailureCount;
            [IntSlider(0, 20, 3/4f, 3/4f, 2 / 4f)]
            public int failureCount;
            [IntSlider(0, 20, 2/4f,3/4f, 1/4f)]
            public int successCount;
            [IntSlider(0, 20, 1/2f, 1f, 1/2f)]
            public int critSuccessCount;

            public float foodGainMultiplier;
            public float crewGainMultiplier;
            public float fuelGainMultiplier;
            public float hullGainMultiplier;
            public float statGainMultiplier;
            public float foodLossMultiplier;
            public float crewLossMultiplier;
            public float fuelLossMultiplier;
            public float hullLossMultiplier;
            public float statLossMultiplier;

            /// <summary>
            /// Builds the faces in a fixed order: critical failures, failures, successes, then
            /// critical successes. For counts 1, 2, 2 and 1, it returns six entries
            /// (CriticalFailure, Failure, Failure, Success, Success, CriticalSuccess), which
            /// matches Sides = 6.
            /// </summary>
            public List<OTEncounterOutcomeType> GetDefaultOutComeList()
            {
                List<OTEncounterOutcomeType> ret = new List<OTEncounterOutcomeType>();
                for (int i = 0; i < critFailureCount; i++)
                {
                    ret.Add(OTEncounterOutcomeType.CriticalFailure);
                }
                for (int i = 0; i < failureCount; i++)
                {
                    ret.Add(OTEncounterOutcomeType.Failure);
                }
                for (int i = 0; i < successCount; i++)
                {
                    ret.Add(OTEncounterOutcomeType.Success);
                }
                for (int i = 0; i < critSuccessCount; i++)
                {
                    ret.Add(OTEncounterOutcomeType.CriticalSuccess);
                }
                return ret;
            }

            public int Sides
            {
                get
                {
                    return critFailureCount + critSuccessCount + successCount + failureCount;
                }
            }

            /// <summary>
            /// Returns the gain multiplier for the four resource stats, and 1 for any other stat
            /// such as Attack or Bravado. The loss multipliers and statGainMultiplier are not read
            /// here.
            /// </summary>
            public float GetMultiplier(StatType statType)
            {
                switch (statType)
                {
                    case StatType.Crew:
                        return crewGainMultiplier;
                    case StatType.Fuel:
                        return fuelGainMultiplier;
                    case StatType.Hull:
                        return hullGainMultiplier;
                    case StatType.Food:
                        return foodGainMultiplier;
                    default:
                        return 1;
                }
            }
        }
    }
}
