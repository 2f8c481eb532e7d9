using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SO;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// One resource of the trade post: what a credit buys of it, and whether it can be bought or sold now.
    /// </summary>
    public class ResourceSelectorPanel : MonoBehaviour
    {
        public StatType stats;
        public Text amountText;
        public Text changeText;
        public Button buyButton;
        public Button sellButton;
        public Image backdrop;
        public Image creditImage;

        private int _change;

        public void Reset(int credits, bool onSale, bool canSell, OTSettings.DiceDefinition dice, Sprite backdropSprite, Sprite creditSprite)
        {
            backdrop.sprite = backdropSprite;
            creditImage.sprite = creditSprite;
            _change = 0;
            changeText.text = string.Empty;
            amountText.text = stats + " per credit: " + UnitsPerCredit(dice);
            TestValues(credits, onSale, canSell);
        }

        private float UnitsPerCredit(OTSettings.DiceDefinition dice)
        {
            switch (stats)
            {
                case StatType.Food: return dice.foodGainMultiplier;
                case StatType.Fuel: return dice.fuelGainMultiplier;
                case StatType.Crew: return dice.crewGainMultiplier;
                case StatType.Hull: return dice.hullGainMultiplier;
                default: return dice.statGainMultiplier;
            }
        }

        /// <summary>
        /// Shows the net amount of the resource traded here since the panel was reset.
        /// </summary>
        public void AdjustCredits(int cost, float statValue, bool onSale)
        {
            _change += Mathf.RoundToInt(Mathf.Sign(cost) * statValue);
            changeText.text = (_change > 0 ? "+" : string.Empty) + _change;
        }

        public void TestValues(int credits, bool onSale, bool canSell)
        {
            buyButton.interactable = credits >= (onSale ? 2 : 1);
            sellButton.interactable = canSell;
        }
    }
}
