/*
 * Fills one result line from a stat and a signed change, takes both icons from OTSettings, then
 * shows the line.
 */
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SO;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    [System.Serializable]
    public class EncounterResultUIEffectSet : MonoBehaviour
    {
        [SerializeField] private Image mathIcon = default;
        [SerializeField] private Text amount = default;
        [SerializeField] private Image statIcon = default;

        internal void Hide()
        {
            gameObject.SetActive(false);
        }

        internal void SetInfo(StatType outcomeStatType, int value)
        {
            statIcon.sprite = OTSettings.GetStatSprite(outcomeStatType);
            // Hidden when the stat has no sprite.
            statIcon.enabled = statIcon.sprite != null;

            // Zero takes the same sprite as a negative value.
            mathIcon.sprite = OTSettings.GetPlusOrMinus(value > 0);
            mathIcon.enabled = true;

            // The icon carries the sign, so -3 shows minus and "3".
            amount.text = Mathf.Abs(Mathf.RoundToInt(value)).ToString();
            amount.enabled = true;

            gameObject.SetActive(true);
        }
    }
}
