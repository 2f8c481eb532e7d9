/*
 * Defines the encounter graph node and its editor view. An encounter carries authored flags,
 * resource toggles and text. When a localization entry is attached at runtime, the text getters
 * return its title, description, choice and outcome strings instead, looking up choices by
 * position. GetPlanet picks one of the listed planet prefabs at random for the star map.
 */
using System;
using System.Collections.Generic;
using LanleVan.Gameplay.OrionTrail.UI;
using LanleVan.OrionTrail.Localization;
using LanleVan.OrionTrail.UI;
using LanleVan.Vignette;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.NodeViews;
using UnityEngine;
using UnityEngine.Profiling;
using VignetteGraphVariables = LanleVan.Vignette.GraphVariables;

namespace LanleVan.OrionTrail.Inventory.Data
{/// <summary>
/// Defines a base encounter. This is what shows up on the starmap when you go to a location. It is the first goto node of the flow graph.
/// </summary>
    [NodeMenu("Encounter/Enc. Main")]
    public class OTEncounter : InventoryItem
    {
        public override OutputRule OutputRule => OutputRule.Variable();

        /// <summary>
        /// The dice an encounter rolls with, by their ids in the settings' dice definitions.
        /// </summary>
        public static class EncouterDice
        {
            public const string Normal = SO.OTSettings.DiceDefinition.NORMAL;
            public const string Away = SO.OTSettings.DiceDefinition.AWAY;
        }

        [Tooltip("Set True if this is a skill check.")]
        public bool IsSkillCheck;

        [Tooltip("Set True if this is a Trading Post.")]
        public bool IsTradePost;

        [Tooltip("Set True if this should start the trading post.")]
        public bool BeginTradePost;

        [Tooltip("Set True if this is the root of an away mission.")]
        public bool IsAwayMission;
        
        [Tooltip("Set True once you would like to show the officer selector for an away mission.")]
        public bool BeginAwayMission;

        [Tooltip("Set True if this is the initial step of an Encounter.")]
        public bool IsRoot;

        [Tooltip("Set True if this is a gravestone encounter and should show the gravestone.")]
        public bool IsGraveStone;

		/// <summary>
		/// Not serialized, so it is null after loading until assigned; while it is null, the
		/// getters return the authored text.
		/// </summary>
		[NonSerialized, HideInInspector]
		public LocalizationManager.EncounterTextData localizationFile;

        public bool fuelResource;

        public bool crewResource;

        public bool foodResource;

        public bool shieldResource;

        public string causeOfDeath;

        public int starmapRankRequired = 0;

        /// <summary>
        /// Not serialized either: it reverts to empty on load and has to be set at runtime.
        /// </summary>
        [NonSerialized, HideInInspector]
        public string dice = string.Empty;

        [Tooltip("Reference to the planet prefabs that will show up when this encounter shows up on the star map.")]
        public List<Planet> planetPrefabs = new List<Planet>();

        /// <summary>
        /// The int form of Random.Range excludes the count, so any prefab can be chosen; an empty
        /// list yields null.
        /// </summary>
        internal Planet GetPlanet()
        {
            Planet planet = null;
            if (planetPrefabs.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, planetPrefabs.Count);
                planet = planetPrefabs[index];
            }
            return planet;
        }

        internal string GetName()
        {
            return localizationFile == null ? Name : localizationFile.title;
        }

        internal string GetDescription()
        {
            return localizationFile == null ? Description : localizationFile.description;
        }

        /// <summary>
        /// Falls back to a fixed phrase when neither source gives a cause of death.
        /// </summary>
        internal string GetCauseOfDeath()
        {
            string cod = localizationFile == null ? causeOfDeath : localizationFile.causeOfDeath;
            if (string.IsNullOrEmpty(cod))
                cod = "Died by default.";
            return cod;
        }

        /// <summary>
        /// Reads the same buttonText as GetChoiceButtonText; an index outside the localized choices
        /// throws.
        /// </summary>
        internal string GetChoiceDescription(string originalText, int choiceIndex)
        {
            if (localizationFile == null)
                return originalText;

            return localizationFile.choices[choiceIndex].buttonText;
        }

        /// <summary>
        /// Outcomes are looked up by choice position, then by outcome position, in the localized
        /// data.
        /// </summary>
        internal string GetOutcomeDescription(string originalText, int choiceIndex, int outcomeIndex)
        {
            if (localizationFile == null)
                return originalText;

            return localizationFile.choices[choiceIndex].outcomes[outcomeIndex].description;
        }

        /// <summary>
        /// Returns 0 when choice is not a child, the same as for the first child, so a missing
        /// choice resolves to the first localized entry.
        /// </summary>
        internal int IndexOfChoice(OTEncounterChoice choice)
        {
            for (int i = 0; i < Children.Length; i++)
            {
                if (Children[i] == choice)
                    return i;
            }
            return 0;
        }

        internal string GetChoiceButtonText(string originalText, int choiceIndex)
        {
            if (localizationFile == null)
                return originalText;

            return localizationFile.choices[choiceIndex].buttonText;
        }
    }

	/// <summary>
	/// Editor view drawn for encounter nodes in the graph, with its own default color.
	/// </summary>
	[NodeViewAttribute(typeof(OTEncounter))]
	public class OTEncounterNodeView : VignetteNodeView
	{
		protected override Color DefaultColor { get { return new Color32(238, 233, 233, 255); } }

		public override void Draw(Rect rect)
		{
			base.Draw(rect);

			var encounter = (OTEncounter)Node;

			rect.height /= 4.0f;
			rect.y += rect.height;

			rect.width *= 0.9f;
		}
	}
}
