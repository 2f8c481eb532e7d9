using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// The main window of an encounter: its title, text and picture, and the trade post when one opens.
    /// </summary>
    public class MainPopupUI : Menu
    {
        public static MainPopupUI Instance { get; private set; }

        public Text title;
        public Text description;
        public Image image;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public void Setup(string titleText, string descriptionText, Sprite sprite)
        {
            title.text = titleText;
            SetDescription(descriptionText);
            SetImage(sprite);
        }

        public void SetDescription(string descriptionText)
        {
            description.text = descriptionText;
        }

        public void SetImage(Sprite sprite)
        {
            image.sprite = sprite;
            image.enabled = sprite != null;
        }

        /// <summary>
        /// Opens the trade post with the mission's credits the first time; a resource the encounter marks is on sale.
        /// </summary>
        public void ShowResourceTracker(OTEncounter encounter, int credits)
        {
            Inventory.StatType onSale = encounter.fuelResource ? Inventory.StatType.Fuel
                : encounter.foodResource ? Inventory.StatType.Food
                : encounter.crewResource ? Inventory.StatType.Crew
                : encounter.shieldResource ? Inventory.StatType.Hull : Inventory.StatType.NONE;
            ResourceSelector tradePost = Game.UIManager.Instance.ResourceSelect;
            tradePost.OnHideCallback = OnTradePostLeft;
            tradePost.BringIn(onSale, credits);
        }

        // Leaving the trade post ends its encounter: the ship travels on.
        private void OnTradePostLeft()
        {
            Game.UIManager.Instance.ResourceSelect.OnHideCallback = null;
            Game.EncounterManager.Instance.EndEncounter();
        }
    }
}
