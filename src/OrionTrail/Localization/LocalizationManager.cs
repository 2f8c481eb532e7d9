using JsonFx.Json;
using LanleVan.Framework.Managers;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.Localization
{
    /// <summary>
    /// Loads an encounter's texts in a language from Resources "Localization/Encounters/{language}/{encounter}",
    /// when such a file ships; otherwise the encounter keeps the texts of its own nodes.
    /// </summary>
    public class LocalizationManager : BaseSingletonManager<LocalizationManager>
    {
        public const string ENCOUNTER_TEXT_PATH = "Localization/Encounters/{0}/{1}";

        public class EncounterTextData
        {
            public string title;
            public string description;
            public string causeOfDeath;
            public ChoiceTextData[] choices = new ChoiceTextData[0];
        }

        public class ChoiceTextData
        {
            public string buttonText;
            public OutcomeTextData[] outcomes = new OutcomeTextData[0];
        }

        public class OutcomeTextData
        {
            public string description;
        }

        public override void Initialize()
        {
            base.Initialize();
            IsReady = true;
        }

        public static void LoadJsonForEncounter(OTEncounter encounter, SystemLanguage language)
        {
            TextAsset file = Resources.Load<TextAsset>(string.Format(ENCOUNTER_TEXT_PATH, language, encounter.name));
            encounter.localizationFile = file == null ? null : new JsonReader(file.text).Deserialize<EncounterTextData>();
        }
    }
}
