/*
 * Fills in one encounter choice button. It shows the risk as a percentage coloured by the
 * OTSettings risk gradient, plus icons for the stat at risk and the stat gained, over a backdrop
 * chosen by choice type. Static helpers turn a text label into a StatType and a gain-or-loss flag.
 */
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.SO;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    public class EncounterButton : MonoBehaviour
    {
        public Text buttonDescription;
        public Text riskDescription;
        public GameObject resourceTargetPanel;
        public Image resourceTargetImage;
        public Image resourcePlusImage;
        public Image resourceGainImage;
        public CanvasGroup group;

        public Image[] backdrops;

        public void PlaySFX(AudioClip clip)
        {
            SoundManager.Play2DClip(clip, null, SaveLoadManager.SFXVolume);
        }

        private void Awake()
        {
        }

        /// <summary>
        /// The first match wins, in the order Crew, Food, Fuel, Hull, e.g. "Fuel and Crew" gives
        /// Crew; a label matching none of them gives Mystery. Matching is case-sensitive.
        /// </summary>
        public static StatType GetImageTypeFromString(string str)
        {
            if (str.Contains("Crew"))
            {
                return StatType.Crew;
            }
            if (str.Contains("Food"))
            {
                return StatType.Food;
            }
            if (str.Contains("Fuel"))
            {
                return StatType.Fuel;
            }
            if (str.Contains("Hull"))
            {
                return StatType.Hull;
            }
            return StatType.Mystery;

        }

        /// <summary>
        /// True when a '+' appears anywhere in the text, e.g. "+2 Fuel".
        /// </summary>
        public static bool GetTransactionTypeFromString(string str)
        {
            return str.Contains("+");
        }

        internal void SetRisk(float? p)
        {
            // A null risk only clears the text and leaves the button's Image in its current
            // enabled state.
            if (p == null)
            {
                this.riskDescription.text = string.Empty;
                return;
            }

            var image = GetComponent<Image>();
            image.enabled = true;

            // The probability is scaled to a whole percent, e.g. 0.256 becomes "26%".
            this.riskDescription.text = string.Format("{0}%", Mathf.RoundToInt(p.Value*100));
            this.riskDescription.color = OTSettings.GetRiskGradient(p.Value);
        }

        internal void SetResourceIcon(StatType gainedStatType, StatType atRiskStatType, StatType choiceType)
        {
            // The target panel and the button's own Image are hidden when nothing is at risk.
            resourceTargetPanel.SetActive(atRiskStatType!=StatType.NONE);

            var image = GetComponent<Image>();
            image.enabled = atRiskStatType != StatType.NONE;

            resourceTargetImage.sprite = OTSettings.GetStatSprite(atRiskStatType);
            // Each icon, and its parent object, is shown only when OTSettings returns a sprite for
            // that stat.
            resourceTargetImage.enabled = resourceTargetImage.sprite != null;
            resourceTargetImage.transform.parent.gameObject.SetActive(resourceTargetImage.enabled);
            resourceGainImage.sprite = OTSettings.GetStatSprite(gainedStatType);
            resourceGainImage.enabled = resourceGainImage.sprite != null;
            // The plus sign follows the gain icon.
            resourcePlusImage.enabled = resourceGainImage.enabled;
            resourcePlusImage.transform.parent.gameObject.SetActive(resourceGainImage.enabled);


            var backdrop = OTSettings.GetStatBackdropSprite(choiceType);

            for (int i = 0; i < backdrops.Length; i++)
            {
                // Backdrops appear only when a backdrop sprite exists and at least one icon has a
                // sprite.
                backdrops[i].enabled = backdrop != null && (resourceGainImage.sprite != null || resourceTargetImage.sprite != null);
                backdrops[i].sprite = backdrop;
            }
        }
    }
}
